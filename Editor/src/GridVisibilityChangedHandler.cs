/*
 * Signature of EditorControl's GridVisibilityChanged event, carrying the grid name and new
 * visibility.
 */
namespace Editor
{
    public delegate void GridVisibilityChangedHandler(object sender, GridVisibilityChangedEventArgs e);
}
