/*
 * Checks how WebviewModelSpecific reads model JSON: the pan and tilt speed ranges, the resonant
 * lists, and a diaphragm table that keeps only well-formed entries.
 */
using System.Text.Json;
using WebCamDriver.Models.Middlewares;
using Xunit;

namespace WebCamDriver.Tests
{
    public class ModelSpecificTests
    {
        [Fact]
        public void SpecificationKeepsOnlyWholeDiaphragmPairs()
        {
            const string json = @"{
                ""pan"": { ""preset"": { ""speed"": { ""min"": 1, ""max"": 300 } }, ""resonants"": [ { ""min"": -10, ""max"": 10 } ] },
                ""tilt"": { ""preset"": { ""speed"": { ""min"": 2, ""max"": 150 } }, ""resonants"": [] },
                ""diaphragm2fno_nd"": [ { ""100"": { ""Fno"": 2, ""ND"": 0 } }, { ""200"": { ""fno"": 4 } }, { ""x"": { ""fno"": 8, ""nd"": 1 } }, { ""300"": { ""fno"": 1.8, ""nd"": 2 } } ]
            }";

            var spec = JsonSerializer.Deserialize<WebviewModelSpecific>(json);

            Assert.Equal((1, 300), (spec.Pan.Preset.Speed.Min, spec.Pan.Preset.Speed.Max));
            Assert.Equal((-10, 10), (spec.Pan.Resonants[0].Min, spec.Pan.Resonants[0].Max));
            Assert.Empty(spec.Tilt.Resonants);
            // Of the four table entries, "200" lacks an ND value and "x" is not a number, so only
            // 100 and 300 remain, in array order. The "Fno" and "ND" spellings show that inner
            // names are matched regardless of case.
            Assert.Equal(new[] { 100, 300 }, spec.DiaphragmToFnoNdCombination.Keys);
            Assert.Equal((2.0, 0), (spec.DiaphragmToFnoNdCombination[100].Fno, spec.DiaphragmToFnoNdCombination[100].Nd));
            Assert.Equal((1.8, 2), (spec.DiaphragmToFnoNdCombination[300].Fno, spec.DiaphragmToFnoNdCombination[300].Nd));

            // An object in place of the array leaves the table null rather than failing the whole
            // read.
            var withoutTable = JsonSerializer.Deserialize<WebviewModelSpecific>(@"{ ""diaphragm2fno_nd"": { ""100"": 1 } }");
            Assert.Null(withoutTable.DiaphragmToFnoNdCombination);
        }
    }
}
