// Plain stand-in for the native Blu-ray mux engine, which is not rebuilt: a line of the project file is a muxing step.
using System.IO;
using System.Threading;
using MuxCommon;
using static MuxCommon.MuxStatusCode;
using static Ctrl.MessageType;

namespace MuxCommon
{
    public enum MuxStatusCode { Code_Success, Code_Muxing, Code_OutputGenerationCompleted, Code_Cancelled, Code_ProjectFileNotFound, Code_Error }
}

namespace Ctrl
{
    public enum MessageType { MsgType_Info = 1, MsgType_Progress = 2, MsgType_Error = 4 }

    public struct StatusMsg
    {
        public MuxStatusCode StatusNum;
        public MessageType MsgType;
    }

    public delegate int MsgCallBack(StatusMsg StsMsg);

    public class CCtrl_Main(MsgCallBack callBack)
    {
        private ManualResetEventSlim m_Running = new ManualResetEventSlim(true);
        private volatile bool m_Cancelled;

        public MuxStatusCode Start(string projectDefinitionFilePath)
        {
            if (!File.Exists(projectDefinitionFilePath))
                return Post(Code_ProjectFileNotFound, MsgType_Error);
            foreach (string line in File.ReadLines(projectDefinitionFilePath))
            {
                m_Running.Wait();
                if (m_Cancelled)
                    return Post(Code_Cancelled, MsgType_Error);
                Post(Code_Muxing, MsgType_Progress);
            }
            return Post(Code_OutputGenerationCompleted, MsgType_Info);
        }

        private MuxStatusCode Post(MuxStatusCode sts, MessageType msgType)
        {
            callBack(new StatusMsg { StatusNum = sts, MsgType = msgType });
            return sts;
        }

        public MuxStatusCode Cancel() { m_Cancelled = true; return Resume(); }
        public MuxStatusCode Pause() { m_Running.Reset(); return Code_Success; }
        public MuxStatusCode Resume() { m_Running.Set(); return Code_Success; }
    }
}
