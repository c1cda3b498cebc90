/*
 * Creates one speech controller and one menu-command handler and exposes both for binding.
 */
namespace TextToSpeechBox
{
    public class TTSBMain
    {
        public TTSBPart tTSBPart { get; set; }
        public MenuMain mNMain { get; set; }

        public TTSBMain()
        {
            tTSBPart = new TTSBPart();
            mNMain = new MenuMain();
        }
    }
}
