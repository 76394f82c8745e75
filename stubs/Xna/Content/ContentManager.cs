// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): the content manager, content readers and the load exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Loads XML documents from RootDirectory/name.xml (a relative root is taken from the program's
    /// directory, as XNA does); effects, textures, fonts and models have no files here and load as
    /// blank placeholders on the device of the IGraphicsDeviceService service, or on no device.
    /// Each asset is loaded once per name and kept until Unload.
    /// </summary>
    public class ContentManager : IDisposable
    {
        private IServiceProvider serviceProvider;
        private string rootDirectory;
        private Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, string.Empty)
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            if (rootDirectory == null)
                throw new ArgumentNullException("rootDirectory");
            this.serviceProvider = serviceProvider;
            this.rootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider
        {
            get { return serviceProvider; }
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value; }
        }

        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
                throw new ArgumentNullException("assetName");

            object asset;
            if (!loadedAssets.TryGetValue(assetName, out asset))
            {
                asset = ReadAsset(assetName, typeof(T));
                loadedAssets.Add(assetName, asset);
            }
            if (!(asset is T))
                throw new ContentLoadException("Error loading \"" + assetName + "\": it is not of type " + typeof(T).FullName + ".");
            return (T)asset;
        }

        private object ReadAsset(string assetName, Type type)
        {
            if (type == typeof(XmlDocument))
            {
                string path = Path.Combine(rootDirectory, assetName.Replace('\\', '/') + ".xml");
                if (!Path.IsPathRooted(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                if (!File.Exists(path))
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", new FileNotFoundException(null, path));
                XmlDocument document = new XmlDocument();
                document.Load(path);
                return document;
            }

            IGraphicsDeviceService service = serviceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            GraphicsDevice device = service == null ? null : service.GraphicsDevice;
            if (type == typeof(Effect))
                return new Effect(device);
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(device, 1, 1);
            if (type == typeof(SpriteFont))
                return new SpriteFont();
            if (type == typeof(Model))
                return new Model(device);
            // Any other type throws here, while XNA loads any type whose compiled asset has a
            // matching reader.
            throw new ContentLoadException("Error loading \"" + assetName + "\". Cannot find ContentTypeReader for " + type.FullName + ".");
        }

        public virtual void Unload()
        {
            foreach (object asset in loadedAssets.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            loadedAssets.Clear();
        }

        public void Dispose()
        {
            Unload();
        }
    }

    public abstract class ContentTypeReader<T>
    {
        protected abstract T Read(ContentReader input, T existingInstance);
    }

    /// <summary>
    /// Hands out the objects it was made with, in order.
    /// </summary>
    public sealed class ContentReader
    {
        private object[] objects;
        private int next;

        public ContentReader(params object[] objects)
        {
            this.objects = objects;
        }

        public T ReadObject<T>()
        {
            return (T)objects[next++];
        }
    }
}
