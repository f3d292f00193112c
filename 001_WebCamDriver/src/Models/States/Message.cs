/*
 * Carries one dialog message: its type, button set, source, text, payload and a nullable
 * confirmation result.
 */
using Prism.Services.Dialogs;

namespace WebCamDriver.Models.States
{
    public class Message
    {
        public MessageType MessageType { get; set; }
        public MessageButtonType MessageButtonType { get; set; }
        public string Source { get; set; }
        public string Sentence { get; set; }
        public string Payload { get; set; }
        public bool? Confirmed { get; set; }
    }
}
