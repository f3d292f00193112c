/*
 * Carries a restored list of Camera states; the list is null until assigned.
 */
using System.Collections.Generic;
using Redux;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class UserProfileRestoredAction : IAction
    {
        public List<Camera> CameraList { get; set; }
    }
}
