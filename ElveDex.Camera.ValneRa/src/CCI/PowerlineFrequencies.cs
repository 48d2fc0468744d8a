/*
 * Lists the powerline frequency choices: 50 Hz, 60 Hz and DC.
 */
namespace ElveDex.Camera.ValneRa.CCI
{
    public enum PowerlineFrequencies
    {
        Frequency50Hz,
        Frequency60Hz,
        DC
    }
}
