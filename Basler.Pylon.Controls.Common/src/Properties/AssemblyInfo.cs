using System.Runtime.CompilerServices;

// The WPF controls use the image buffers and images of this assembly.
[assembly: InternalsVisibleTo("Basler.Pylon.Controls.WPF")]
