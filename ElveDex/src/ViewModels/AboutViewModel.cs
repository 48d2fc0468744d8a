namespace ElveDex.ViewModels
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Input;
    using Catel.MVVM;

    /// <summary>
    /// About window view model.
    /// </summary>
    public class AboutViewModel : ViewModelBase
    {
        #region Fields
        private Command<string> openWebSiteCommand;
        #endregion

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="AboutViewModel"/> class.</summary>
        public AboutViewModel()
        {
            // Reads the attributes of the assembly this class is compiled into, so the values
            // shown come from that assembly's attributes.
            var assembly = Assembly.GetExecutingAssembly();
            this.ProductName = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            this.ProductCopyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
            this.ProductBuild = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            this.ProductVersion = Version.Parse(this.ProductBuild).ToString(2);
        }
        #endregion
        #region Properties
        public string ProductName { get; private set; }

        /// <summary>Gets or sets the <see cref="string"/> product version (like 2.3).</summary>
        public string ProductVersion { get; private set; }

        public string ProductBuild { get; }

        /// <summary>Gets or sets the <see cref="string"/> product copyright (like "copyright © 2016").</summary>
        public string ProductCopyright { get; private set; }

        /// <summary>
        /// Gets the <see cref="ICommand"/> for opening web site.
        /// </summary>
        /// <value>The <see cref="ICommand"/> for opening web site.</value>
        public ICommand OpenWebSiteCommand
        {
            // Created lazily on first access and reused after that.
            get { return this.openWebSiteCommand ?? (this.openWebSiteCommand = new Command<string>(this.OpenWebSite)); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Process.Start opens the URI with the shell's default handler.
        /// </summary>
        private void OpenWebSite(string uri)
        {
            Process.Start(uri);
        }
        #endregion
    }
}
