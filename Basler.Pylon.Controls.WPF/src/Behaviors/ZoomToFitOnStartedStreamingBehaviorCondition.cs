namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
    /// Represenst the condition when to automatically enable zoom to fit on start streaming.
    /// </summary>
    public enum ZoomToFitOnStartedStreamingBehaviorCondition
    {
        /// <summary>
        /// The scaling type is set to 'ZoomToFit' only if the current scaling type is 'Blank'.
        /// </summary>
        BlankOnly,
        /// <summary>
        /// The scaling type is set to 'ZoomToFit' every time the image source is switch to an actively streaming camera.
        /// </summary>
        Always
    }
}
