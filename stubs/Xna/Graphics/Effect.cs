// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): effects with parameters by name and one technique of one pass.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A blank effect: any parameter name exists (made on first use) and keeps the last value set.
    /// </summary>
    public class Effect : GraphicsResource
    {
        private EffectParameterCollection parameters = new EffectParameterCollection();
        private EffectTechnique currentTechnique = new EffectTechnique();

        internal Effect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
        }

        /// <summary>
        /// Begin and End do nothing here; in XNA they apply and release the current technique.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectParameterCollection
    {
        private Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters.Add(name, parameter);
                }
                return parameter;
            }
        }
    }

    public sealed class EffectParameter
    {
        private object value;

        internal EffectParameter()
        {
        }

        public void SetValue(bool value) { this.value = value; }
        public void SetValue(int value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(Vector2 value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Matrix[] value) { this.value = value; }
        public void SetValue(Texture value) { this.value = value; }

        public Matrix GetValueMatrix() { return (Matrix)value; }
    }

    public sealed class EffectTechnique
    {
        private EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        /// <summary>
        /// Every technique here has exactly one pass, so a loop over Passes runs once.
        /// </summary>
        private List<EffectPass> passes = new List<EffectPass> { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return passes.GetEnumerator();
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
