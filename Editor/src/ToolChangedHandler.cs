/*
 * Signature of the ToolChanged event, which carries the previous and new tool names.
 */
namespace Editor
{
    public delegate void ToolChangedHandler(object sender, ToolChangeEventArgs e);
}
