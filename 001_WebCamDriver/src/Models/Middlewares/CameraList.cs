/*
 * Wraps the list of saved camera entries, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace WebCamDriver.Models.Middlewares
{
    public class CameraList
    {
        public List<CameraInfomation> Cameras { get; set; } = new List<CameraInfomation>();
    }
}
