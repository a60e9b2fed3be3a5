using System.Runtime.InteropServices;

using Lornevik.APIs.Discogs;
using RenbeZo;
using Lornevik.BrilaLix.Interfaces;

namespace RenbeZo
{
	/// <summary>    
	/// Wrapper for IMDPlugins
	/// </summary>
	[ComVisible(false)]
	public partial class HMMPlugin 
	{
	}
}
