namespace ElveDex.VideoPlayer.UI.Resources
{
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	// Auto-generated
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class VideoInfo
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal VideoInfo()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.VideoPlayer.UI.Resources.VideoInfo", typeof(VideoInfo).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Bit rate.
		/// </summary>
		internal static string BitRate
		{
			get
			{
				return ResourceManager.GetString("BitRate", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Codec.
		/// </summary>
		internal static string Codec
		{
			get
			{
				return ResourceManager.GetString("Codec", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Created.
		/// </summary>
		internal static string Created
		{
			get
			{
				return ResourceManager.GetString("Created", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Duration.
		/// </summary>
		internal static string Duration
		{
			get
			{
				return ResourceManager.GetString("Duration", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to fps.
		/// </summary>
		internal static string fps
		{
			get
			{
				return ResourceManager.GetString("fps", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Frame rate.
		/// </summary>
		internal static string FrameRate
		{
			get
			{
				return ResourceManager.GetString("FrameRate", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to kbps.
		/// </summary>
		internal static string kbps
		{
			get
			{
				return ResourceManager.GetString("kbps", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Last modified.
		/// </summary>
		internal static string LastModified
		{
			get
			{
				return ResourceManager.GetString("LastModified", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Location.
		/// </summary>
		internal static string Location
		{
			get
			{
				return ResourceManager.GetString("Location", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Properties.
		/// </summary>
		internal static string Properties
		{
			get
			{
				return ResourceManager.GetString("Properties", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Related dates.
		/// </summary>
		internal static string RelatedDates
		{
			get
			{
				return ResourceManager.GetString("RelatedDates", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Resolution.
		/// </summary>
		internal static string Resolution
		{
			get
			{
				return ResourceManager.GetString("Resolution", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Size.
		/// </summary>
		internal static string Size
		{
			get
			{
				return ResourceManager.GetString("Size", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Unknown.
		/// </summary>
		internal static string Unknown
		{
			get
			{
				return ResourceManager.GetString("Unknown", resourceCulture);
			}
		}
	}
}
