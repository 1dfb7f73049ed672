/*
 * Muxes the project file named by the first argument, printing messages and the final status.
 */
#:project ../src/sfibdmux/sfibdmux.csproj
var wrapper = new CSfBdMuxWrapper(msg =>
{
    Console.WriteLine("{0} {1}", msg.MsgType, msg.StatusNum);
    return 0;
});
int sts = wrapper.StartMuxing(new SfBdMuxStartParamsCLR(args[0], 7));
Console.WriteLine((MuxCommon.MuxStatusCode)sts);
wrapper.ReleaseResources();
