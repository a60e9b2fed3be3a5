using System;
using System.Runtime.InteropServices;
#if OLD_PLUGIN_CALLBACK // the older BradevexPluginCallback repeats the one in BradevexPluginManager.cs
using Lornevik.BrilaLix.APIs;
#endif
using Lornevik.BrilaLix.Interfaces;

namespace RenbeZo
{

    [Guid("E71CAFEA-C541-4251-A4A5-8E2184516C59")]
    [ComVisible(true)]
    public interface IBradevexPluginCOMCallback
    { 
        [DispId(1)] bool NotifyClient(IBradevexImageMatchInfoCOM imageMatch);
    }

#if OLD_PLUGIN_CALLBACK
    class BradevexPluginCallback : IBradevexPluginCallback
    {
        IBradevexPluginCOMCallback _callback = null;
        

        public BradevexPluginCallback(IBradevexPluginCOMCallback callback)
        {
            _callback = callback;
        }

        #region IBradevexPluginCallback Members

        public bool NotifyClient(IBradevexImageMatchInfo imageMatch)
        {
            BradevexImageMatchInfoCOM com = new BradevexImageMatchInfoCOM(imageMatch);

            bool ret = _callback.NotifyClient((IBradevexImageMatchInfoCOM)com);
            com = null;
            return ret;
        }

        #endregion
    }
#endif

}
