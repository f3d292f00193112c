/*
 * Access result that also exposes raw values as string key-value pairs.
 */
using System.Collections.Generic;

namespace WebCamDriver.Models.Middlewares
{

    public interface IInformationResult : ICameraAccessResult
    {
        Dictionary<string, string> RawValues { get; }
    }
}
