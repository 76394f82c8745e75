/*
 * Checks that the editor starts and keeps running, once inside the test process through
 * EditorSession and once as a separate Editor.exe run under mono.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Editor;
using Xunit;

namespace Tests.Editor
{
    public class StartTests
    {
        [Fact]
        public void TheEditorStartsAndRunsFrames()
        {
            using (EditorSession session = new EditorSession())
            {
                Assert.NotNull(session.Editor.GraphicsDevice);
                Assert.NotNull(session.Editor.ToolHandler);
                // A new editor starts with the selection tool, the XZ grid shown and the XY grid
                // hidden.
                Assert.Equal("SelectionTool", session.Editor.ToolHandler.ActiveTool.Name);
                Assert.True(session.Editor.XZGridVisible);
                Assert.False(session.Editor.XYGridVisible);
                session.Frame(20);
                Assert.Null(session.Editor.BeginDraw());
            }
        }

        [Fact]
        public void EditorExeShowsItsWindowAndKeepsRunning()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "Editor.exe") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardError = true };
            using (Process editor = Process.Start(start))
            using (Process search = Process.Start(new ProcessStartInfo("timeout", "30 xdotool search --sync --onlyvisible --name ^Editor$") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                search.WaitForExit();
                Assert.Equal(0, search.ExitCode);
                // The process must still be alive two seconds after its window shows. Its standard
                // error, read after the kill, must hold no exception text.
                Thread.Sleep(2000);
                Assert.False(editor.HasExited);
                editor.Kill();
                Assert.DoesNotContain("Exception", editor.StandardError.ReadToEnd());
            }
        }
    }
}
