/*
 * Plain holder for two configuration dictionaries; both start empty, so a new instance holds no
 * null collection.
 */
using System.Collections.Generic;

namespace WebCamDriver.Models.Middlewares
{
    public class ApplicationConfig
    {
        public Dictionary<string, string> SupportCameraList { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, int> BoundaryOfSpeedAndSlow { get; set; } = new Dictionary<string, int>();
    }
}
