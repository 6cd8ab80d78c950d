using nms_usercontrol_libs.src;
namespace omc.src
{
    /// <summary>
    /// Maps a MessageType to the label shown for it; despite the method name, every label produced
    /// here is English.
    /// </summary>
    public class LanguageTransmit
    {
        public static string GetLanguageChinese(MessageType type)
        {
            // Starts empty so any MessageType value without a case below yields an empty label
            // rather than null.
            string returnValue = string.Empty;

            switch (type)
            {
                case MessageType.Valid:
                    // The format strings have no placeholders, so the extra argument is ignored
                    // and the literal is returned unchanged.
                    returnValue = string.Format("Valid", "");
                    break;
                case MessageType.Major:
                    returnValue = string.Format("Major", "");
                    break;
                case MessageType.Minor:
                    returnValue = string.Format("Minor", "");
                    break;
                case MessageType.Error:
                    returnValue = string.Format("Error", "");
                    break;
                case MessageType.Alarm:
                    returnValue = string.Format("Alarm", "");
                    break;
                case MessageType.Information:
                    returnValue = string.Format("Information", "");
                    break;
                case MessageType.Clear:
                    returnValue = string.Format("Clear", "");
                    break;
                case MessageType.Send:
                    returnValue = string.Format("Send", "");
                    break;
                case MessageType.Receive:
                    returnValue = string.Format("Receive", "");
                    break;
            }
            return returnValue;
        }
    }
}
