/*
 * Exercises CSfBdMuxWrapper against the stub engine, which posts one Code_Muxing progress message
 * for each line of the project file before a completion message. Temp project files of a chosen
 * length drive runs that check filtering by event flags and the error path. They also check that
 * the last status stays readable through Module1 until release, and that a run can be paused,
 * resumed and cancelled from inside the callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MuxCommon;
using static MuxCommon.MuxStatusCode;
using Xunit;

public class MuxTests
{
    private static SfBdMuxStartParamsCLR Project(int lines, uint fdwEventFlags)
    {
        string path = Path.GetTempFileName();
        // new string[lines] holds only nulls, which are written as empty lines, so the file has
        // exactly that many lines and the stub posts that many Code_Muxing messages.
        File.WriteAllLines(path, new string[lines]);
        return new SfBdMuxStartParamsCLR(path, fdwEventFlags);
    }

    [Fact]
    public void MuxesEachLineAndDeliversTheSelectedMessages()
    {
        var got = new List<MuxStatusCode>();
        var wrapper = new CSfBdMuxWrapper(msg => { got.Add(msg.StatusNum); return 0; });

        // Flags 7 select Info, Progress and Error, so both progress messages and the completion
        // reach the callback.
        var project = Project(2, 7);
        Assert.Equal((int)Code_OutputGenerationCompleted, wrapper.StartMuxing(project));
        Assert.Equal(new[] { Code_Muxing, Code_Muxing, Code_OutputGenerationCompleted }, got);
        // With the file held open unshared, File.Exists still passes but reading it throws, and
        // StartMuxing's catch turns that into Code_Error.
        using (File.OpenHandle(project.strProjectDefinitionFilePath, share: FileShare.None))
            Assert.Equal((int)Code_Error, wrapper.StartMuxing(project));
        got.Clear();
        // Flag 1 selects only Info, so of the three messages only the completion is delivered.
        wrapper.StartMuxing(Project(2, 1));
        Assert.Equal(Code_OutputGenerationCompleted, Assert.Single(got));
        wrapper.ReleaseResources();
    }

    [Fact]
    public unsafe void MissingProjectFileIsTheStatusUntilRelease()
    {
        var wrapper = new CSfBdMuxWrapper(msg => 0);
        Ctrl.StatusMsg status;

        Assert.Equal((int)Code_ProjectFileNotFound, wrapper.StartMuxing(new SfBdMuxStartParamsCLR("missing", 7)));
        Assert.Equal(Code_ProjectFileNotFound, Module1.GetStatus(&status)->StatusNum);
        Assert.Equal("Code_ProjectFileNotFound", new string(Module1.GetStatusString((int)status.StatusNum)));
        wrapper.ReleaseResources();
        Assert.True(null == Module1.GetStatus(&status));
        Assert.Equal(0, Module1.Cancel());
    }

    [Fact]
    public async Task Module1PausesResumesAndCancelsTheMuxing()
    {
        var paused = new ManualResetEventSlim();
        int messages = 0;
        var wrapper = new CSfBdMuxWrapper(msg =>
        {
            if (1 == ++messages) { Module1.Pause(); paused.Set(); }
            if (2 == messages) Module1.Cancel();
            return 0;
        });

        Task<int> muxing = Task.Run(() => wrapper.StartMuxing(Project(3, 7)));
        Assert.True(paused.Wait(5000));
        // Once paused, the stub blocks before its second line, so after 100 ms the count must
        // still be 1.
        Thread.Sleep(100);
        Assert.Equal(1, messages);
        Module1.Resume();
        // After Resume the second message calls Cancel, and the third line's pass sees the flag,
        // so the stub posts Code_Cancelled.
        Assert.Equal((int)Code_Cancelled, await muxing.WaitAsync(TimeSpan.FromSeconds(5)));
        wrapper.ReleaseResources();
    }
}
