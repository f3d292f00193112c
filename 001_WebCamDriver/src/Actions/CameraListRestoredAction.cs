/*
 * Carries a list of RestoredVideo entries; when unset, the list is null.
 */
using System.Collections.Generic;
using Redux;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class CameraListRestoredAction : IAction
    {
        public List<RestoredVideo> RestoredVideo { get; set; }
    }
}
