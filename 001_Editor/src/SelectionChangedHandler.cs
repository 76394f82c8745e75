namespace Editor
{
    using GameEngine.Cameras;
    using GameEngine.Xml;

    public delegate void SelectionChangedHandler(object sender, SelectionChangedEventArgs e);
}
