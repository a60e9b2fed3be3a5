/*
 * Declares two COM interfaces and no implementation. The first is a dispatch-only set of
 * read-write properties, and the second is a dual interface of methods whose getAppData returns an
 * object of the first type.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;

namespace RalnoNia.LicenceManagerNet
{
	#region interfaces
	/// <summary>
	/// Exposed only through IDispatch, so clients reach these properties by the DispIds below;
	/// renumbering them breaks late-bound callers.
	/// </summary>
	[Guid("445EFF19-F036-40F6-9FF0-28AFCCF3B9A9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IRalnoNiaAppObject
	{
		[DispId(1)]
		string Version { get; set;  }
		[DispId(2)]
		double InstallDate { get; set;  }
		[DispId(3)]
		long Runs { get; set;  }
		[DispId(4)]
		string EMail { get; set;  }
		[DispId(5)]
		string Serial { get; set;  }
		[DispId(6)]
		long ExtraInformation { get; set;  }
		[DispId(7)]
		string UserName { get; set;  }

	}

	/// <summary>
	/// Dual, so member order fixes the vtable layout and the DispIds fix late-bound lookup; both
	/// must stay stable for built clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("7F753927-9966-490F-85B2-9A9A64A6AF2D")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IRalnoNiaLicenseManager
	{
		[DispId(1)]
		long InitializeControl(string masterID, string progID);
		[DispId(2)]
		long IsRegistered();
		[DispId(3)]
		long IsTrial();
		[DispId(4)]
		long AdjustRuns();
		[DispId(5)]
		void RegisterProfile(string userName, string email, string serial, string key);
		[DispId(6)]
		void SetParams(string key);
		[DispId(7)]
		void CloseDown();
		[DispId(8)]
		long CheckSN(string userName, string email, string serial);
		/// <summary>
		/// Takes a key string and returns the dispatch-only property interface declared above.
		/// </summary>
		[DispId(9)]
		IRalnoNiaAppObject getAppData(string key);
		[DispId(10)]
		long SysRegDlg();
		[DispId(11)]
		long UpdateInfo();
		[DispId(12)]
		long IsNW();
		[DispId(13)]
		long IsPW();
	};

	#endregion


}
