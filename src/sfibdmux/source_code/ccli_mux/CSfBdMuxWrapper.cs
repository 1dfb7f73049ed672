using System;
using System.Diagnostics;
using System.Threading;

public partial class CSfBdMuxWrapper
{
    //<summary>the client's call-back</summary>
    private Ctrl.MsgCallBack m_ClientCallBack;
    //<summary>the message types to hand the client</summary>
    private uint m_EventFlags;
    //<summary>the last status message</summary>
    internal Ctrl.StatusMsg m_LastStatus;

    static CSfBdMuxWrapper()
    {
      m_Sync = new Mutex();
    }

    public CSfBdMuxWrapper(Ctrl.MsgCallBack clientCallBack)
    {
      m_ClientCallBack = clientCallBack;
    }

    //<summary>muxes the project, returning its last status number</summary>
    public int StartMuxing(SfBdMuxStartParamsCLR startParams)
    {
      // m_Sync is static, so muxing runs one at a time across all wrappers, which share the single
      // CBdMuxWrapperHolder slot.
      m_Sync.WaitOne();
      try
      {
        m_MuxingDone = false;
        m_EventFlags = startParams.fdwEventFlags;
        m_Controller = new Ctrl.CCtrl_Main(CallBackProc);
        // The holder is set before Start, so static code can reach this wrapper during the run.
        CBdMuxWrapperHolder.muxWrapper = this;
        m_Controller.Start(startParams.strProjectDefinitionFilePath);
        // This blocks, polling every 10 ms, until m_MuxingDone is set, and keeps the mutex the
        // whole time.
        while (!m_MuxingDone)
        {
          Thread.Sleep(10);
        }
      } //try
      catch (Exception ex)
      {
        Debug.WriteLine("exception occurred {0}.", ex.Message);
        // Any exception makes Code_Error the returned status, replacing whatever status came last.
        m_LastStatus = new Ctrl.StatusMsg { StatusNum = MuxCommon.MuxStatusCode.Code_Error, MsgType = Ctrl.MessageType.MsgType_Error };
      }
      finally
      {
        // A mutex is released by the thread that took it, so the release stays in this method's
        // finally.
        m_Sync.ReleaseMutex();
      }

      return (int) m_LastStatus.StatusNum;
    }// End of StartMuxing

    //<summary>keeps the last status, handing it to the client where its type is selected</summary>
    private int DeliverCallBackProc(Ctrl.StatusMsg StsMsg)
    {
      m_LastStatus = StsMsg;
      // MsgType is a bit tested against the flags. An unselected message still becomes
      // m_LastStatus and gives 0.
      if (0 != (m_EventFlags & (uint) StsMsg.MsgType))
      {
        return m_ClientCallBack(StsMsg);
      }

      return 0;
    }// End of DeliverCallBackProc

    //<summary>drops the controller and the holder's reference</summary>
    private void Cleanup()
    {
      m_Controller = null;
      // The holder is cleared only while it still points here, so another wrapper's reference is
      // kept.
      if (this == CBdMuxWrapperHolder.muxWrapper)
      {
        CBdMuxWrapperHolder.muxWrapper = null;
      }
    }// End of Cleanup
}
