/*
 * Shares one graphics device between every GraphicsDeviceControl of the program. The first AddRef
 * creates the device for the window it is given, every control holds a reference, and the last
 * Release disposes the device. The back buffer only grows: a reset keeps the larger of the old
 * and the asked size, so one device can serve controls of different sizes.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace WinFormsGraphicsDevice
{
    /// <summary>
    /// A reference counted IGraphicsDeviceService that owns the shared graphics device.
    /// </summary>
    public class GraphicsDeviceService : IGraphicsDeviceService
    {
        static GraphicsDeviceService singletonInstance;
        static int referenceCount;

        GraphicsDevice graphicsDevice;
        PresentationParameters parameters;

        public event EventHandler DeviceCreated;
        public event EventHandler DeviceDisposing;
        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        GraphicsDeviceService(IntPtr windowHandle, int width, int height)
        {
            parameters = new PresentationParameters();

            // A control can be created with a zero size; the device needs at least one pixel.
            parameters.BackBufferWidth = Math.Max(width, 1);
            parameters.BackBufferHeight = Math.Max(height, 1);
            parameters.BackBufferFormat = SurfaceFormat.Color;
            parameters.EnableAutoDepthStencil = true;
            parameters.AutoDepthStencilFormat = DepthFormat.Depth24;

            graphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, windowHandle, parameters);

            if (DeviceCreated != null)
                DeviceCreated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the shared service, creating it and its device for the first caller.
        /// </summary>
        public static GraphicsDeviceService AddRef(IntPtr windowHandle, int width, int height)
        {
            referenceCount++;
            if (referenceCount == 1)
                singletonInstance = new GraphicsDeviceService(windowHandle, width, height);

            return singletonInstance;
        }

        /// <summary>
        /// Drops one reference; the last one disposes the device.
        /// </summary>
        public void Release(bool disposing)
        {
            referenceCount--;
            if (referenceCount == 0)
            {
                if (disposing)
                {
                    if (DeviceDisposing != null)
                        DeviceDisposing(this, EventArgs.Empty);

                    graphicsDevice.Dispose();
                }

                graphicsDevice = null;
                singletonInstance = null;
            }
        }

        /// <summary>
        /// Resets the device so its back buffer is at least width by height.
        /// </summary>
        public void ResetDevice(int width, int height)
        {
            if (DeviceResetting != null)
                DeviceResetting(this, EventArgs.Empty);

            parameters.BackBufferWidth = Math.Max(parameters.BackBufferWidth, width);
            parameters.BackBufferHeight = Math.Max(parameters.BackBufferHeight, height);

            graphicsDevice.Reset(parameters);

            if (DeviceReset != null)
                DeviceReset(this, EventArgs.Empty);
        }
    }
}
