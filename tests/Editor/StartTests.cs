using System;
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
                Assert.Equal("SelectionTool", session.Editor.ToolHandler.ActiveTool.Name);
                Assert.True(session.Editor.XZGridVisible);
                Assert.False(session.Editor.XYGridVisible);
                session.Frame(20);
                Assert.Null(session.Editor.BeginDraw());
            }
        }
    }
}
