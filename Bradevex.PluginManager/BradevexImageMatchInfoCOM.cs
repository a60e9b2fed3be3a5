/*
 * Plain data record that hands one image search match to COM clients. For each match a plugin
 * reports, BradevexPluginCallback.NotifyClient fills a new instance from the plugin's own match
 * object and passes it to the client's callback.
 */
using System;
using System.Runtime.InteropServices;
using Lornevik.BrilaLix.Interfaces;
using RenbeZo;

namespace RenbeZo
{
	/// <summary>
	/// Wrapper for COM access of Lornevik.BrilaLix.BradevexImageMatchInfo 
	/// class
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("A4E142B1-AC77-4e2f-B3A9-F9FDDBB80725")]
	[ProgId("Bradevex.ImageMatch")]
	[ComVisible(true)]
	public class BradevexImageMatchInfoCOM : IBradevexImageMatchInfoCOM
	{
		#region IBradevexImageMatchInfoCOM Members

		public string ThumbnailFile { get; set; }
		public string FullSizeURL { get; set; }
		public string SourceURL { get; set; }
		public string Description { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		/// <summary>
		/// Holds the image type as a single byte, copied unchanged from the plugin's match object.
		/// </summary>
		public byte ImageType { get; set; }
		public string Source { get; set; }

		#endregion
	}
}
