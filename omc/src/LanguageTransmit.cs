/*
 * Turns a MessageType value into display text through a single static switch that keeps no state,
 * so callers need no instance or setup.
 */
using nms_usercontrol_libs.src;
namespace omc.src
{
    /// <summary>
    /// Maps a MessageType to the English label shown for it.
    /// </summary>
    public class LanguageTransmit
    {
        public static string GetMessageTypeLabel(MessageType type)
        {
            // Starts empty so that any value the switch does not list, including an integer cast
            // to MessageType, yields an empty string rather than throwing.
            string returnValue = string.Empty;

            // Each case's label matches its member's name, so a new MessageType member needs its
            // own case here or its label stays empty.
            switch (type)
            {
                case MessageType.Valid:
                    returnValue = "Valid";
                    break;
                case MessageType.Major:
                    returnValue = "Major";
                    break;
                case MessageType.Minor:
                    returnValue = "Minor";
                    break;
                case MessageType.Error:
                    returnValue = "Error";
                    break;
                case MessageType.Alarm:
                    returnValue = "Alarm";
                    break;
                case MessageType.Information:
                    returnValue = "Information";
                    break;
                case MessageType.Clear:
                    returnValue = "Clear";
                    break;
                case MessageType.Send:
                    returnValue = "Send";
                    break;
                case MessageType.Receive:
                    returnValue = "Receive";
                    break;
            }
            // Never null: the result is one of the nine labels or empty.
            return returnValue;
        }
    }
}
