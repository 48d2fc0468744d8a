namespace Basler.Pylon.Controls.WPF.Effects
{
    using System.Windows.Media;

    /// <summary>
    /// A helper for shader effects.
    /// </summary>
    public static class ShaderSupport
    {
        /// <summary>
        /// Gets a flag indicating whether the current graphics card supports shader model 2.0.
        /// </summary>
        public static bool IsShaderModel2Supported
        {
            get
            {
                // Queried on each read, not cached, so the result follows the current rendering
                // capability.
                return RenderCapability.IsPixelShaderVersionSupported(2, 0);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the current graphics card supports shader model 3.0.
        /// </summary>
        public static bool IsShaderModel3Supported
        {
            get
            {
                return RenderCapability.IsPixelShaderVersionSupported(3, 0);
            }
        }
    }
}
