/*
 * Plain holder for a point light's position, radius, intensity and color, exposed through
 * IPointLight. It has no behavior, so whatever uses it sets each value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Xml;

namespace GamePrototype.GameLogic
{
    /// <summary>
    /// This is a pretty lame model, but I reckon the most of the logic will be handled in MuzzleFlash
    /// </summary>
    public class MuzzleFlashLight : IPointLight
    {
        #region IPointLight Members

        public Vector3 LightPosition { get; set; }
        public float LightRadius { get; set; }
        public float LightIntensity { get; set; }
        public Color Color { get; set; }

        #endregion
    }
}
