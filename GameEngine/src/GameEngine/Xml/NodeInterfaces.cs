/*
 * What a scene node can take part in: per-frame update, drawing (which for most nodes means
 * queuing themselves into the frame's DrawInfo), loading device content, and lighting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Xml
{
    public interface INodeUpdateable
    {
        void Update(GameTime gameTime, DrawInfo drawInfo);
    }

    public interface INodeRenderable
    {
        void Draw(GameTime gameTime, DrawInfo drawInfo);
    }

    public interface INodeLoadable
    {
        void LoadContent(ContentManager content, GraphicsDevice graphicsDevice);
        void UnloadContent();
    }

    public interface IPointLight
    {
        Vector3 LightPosition { get; }
        float LightRadius { get; }
        float LightIntensity { get; }
        Color Color { get; }
    }
}
