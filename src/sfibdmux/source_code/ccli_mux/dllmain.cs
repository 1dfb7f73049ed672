using StatusMsg = Ctrl.StatusMsg;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

internal class Module1
{
	internal static void DllEnsureInit()
	{
	}

	internal static void DllForceTerm()
	{
	}

	internal static int Cancel()
    {
        int ret;

        // With no wrapper yet, this returns 0 rather than failing.
        if (null != CBdMuxWrapperHolder.muxWrapper)
        {
            ret = CBdMuxWrapperHolder.muxWrapper.CancelMuxing();
        }
        else
        {
            ret = 0;
        }

        return ret;
    }

    internal static int Pause()
    {
        int ret;

        if (null != CBdMuxWrapperHolder.muxWrapper)
        {
            ret = CBdMuxWrapperHolder.muxWrapper.PauseMuxing();
        }
        else
        {
            ret = 0;
        }

        return ret;
    }

    internal static int Resume()
    {
        int ret;

        if (null != CBdMuxWrapperHolder.muxWrapper)
        {
            ret = CBdMuxWrapperHolder.muxWrapper.ResumeMuxing();
        }
        else
        {
            ret = 0;
        }

        return ret;
    }

    /// <summary>
    /// Copies the last status into the caller's buffer. Returns null when no wrapper exists, and
    /// then the buffer is untouched.
    /// </summary>
    internal static unsafe StatusMsg* GetStatus(StatusMsg* pStatusMsg)
    {
        if (null != CBdMuxWrapperHolder.muxWrapper)
        {
            *pStatusMsg = CBdMuxWrapperHolder.muxWrapper.m_LastStatus;
            return pStatusMsg;
        }

        return null;
    }

    internal static unsafe sbyte* GetStatusString(int iStatusNum)
    {
        // Allocates an ANSI copy in unmanaged memory; the caller must free it with
        // Marshal.FreeHGlobal. Numbers with no named code come back as their decimal text.
        return (sbyte*)Marshal.StringToHGlobalAnsi(((MuxCommon.MuxStatusCode)iStatusNum).ToString());
    }
}
//<summary>struct defining Start parameters for the SfBdMux wrapper as seen by CLR world</summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct SfBdMuxStartParamsCLR
{
    //NOTE: this should only include members that can be marshalled by "auto"
    public string strProjectDefinitionFilePath;
    public uint   fdwEventFlags;

    public SfBdMuxStartParamsCLR(string strProjectDefinitionFilePath, uint fdwEventFlags)
    {
        this.strProjectDefinitionFilePath = strProjectDefinitionFilePath;
        this.fdwEventFlags = fdwEventFlags;
    }
}

//<summary>class definition for CSfBdMuxWrapper, a CLR class wrapper around the native mux controller</summary>
public partial class CSfBdMuxWrapper
{
    //<summary>member variable for master controller class for the muxing</summary>
    private Ctrl.CCtrl_Main m_Controller;
    //<summary>mutex object wherein muxing is protected by a mutex</summary>
    private static Mutex m_Sync;
    //<summary>indicates whether muxing is done or not</summary>
    private bool m_MuxingDone = false ;

    public int CancelMuxing()
    {
      MuxCommon.MuxStatusCode sts = default(MuxCommon.MuxStatusCode);

      try
      {
        // A local copy keeps the null check and the call on the same reference if the field
        // changes in between.
        Ctrl.CCtrl_Main controller = m_Controller;
        if (null != controller)
        {
          sts = controller.Cancel();
        }
      } //try
      catch (Exception ex)
      {
        Debug.WriteLine("exception occurred {0}.", ex.Message);
      }

      // Returns the zero-valued code when there is no controller or the call threw.
      return (int) sts;
    }// End of CancelMuxing

    public int PauseMuxing()
    {
      try
      {
        Ctrl.CCtrl_Main controller = m_Controller;
        if (null != controller)
        {
          controller.Pause();
        }
      } //try
      catch (Exception ex)
      {
        Debug.WriteLine("exception occurred {0}.", ex.Message);
      }

      // Always returns 0, even if the controller is null or throws.
      return 0;
    } //pauseMuxing


    public int ResumeMuxing()
    {
      try
      {
        Ctrl.CCtrl_Main controller = m_Controller;
        if (null != controller)
        {
          controller.Resume();
        }
      } //try
      catch (Exception ex)
      {
        Debug.WriteLine("exception occurred {0}.", ex.Message);
      }

      return 0;
    } //ResumeMuxing

    //<summary>CCTrl_Main message call-back proc</summary>
    private int CallBackProc(Ctrl.StatusMsg StsMsg)
    {
      // if the call back relates to the finish code, 
      // then indicate completion event
      if ((MuxCommon.MuxStatusCode.Code_OutputGenerationCompleted == StsMsg.StatusNum) || (Ctrl.MessageType.MsgType_Error == StsMsg.MsgType))
      {
        // Both completion and any error message end the muxing.
        m_MuxingDone = true;
      }

      return DeliverCallBackProc(StsMsg);
    }//end of CallBackProc

    public void ReleaseResources()
    {
      // Finalization is suppressed because the resources are released explicitly here.
      GC.SuppressFinalize(this);
      Cleanup();
    }
}

namespace sfibdmux
{
    public class MuxPlaceholder
    {
    }
}
