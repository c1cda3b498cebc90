/*
 * Holds three settable strings describing a voice: name, description and gender.
 */
namespace TextToSpeechBox
{
    public class VoiceInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Gender { get; set; }
    }
}
