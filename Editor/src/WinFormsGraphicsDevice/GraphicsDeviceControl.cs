/*
 * A Windows Forms control that renders with the graphics device shared through
 * GraphicsDeviceService. Once the control's window exists it takes a reference on the service,
 * offers it to content managers through Services and calls Initialize. Before each frame,
 * BeginDraw fits the device viewport to the control, resetting the device when its back buffer
 * is too small; the derived class then draws in Draw.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WinFormsGraphicsDevice
{
    /// <summary>
    /// Base of controls that draw with XNA.
    /// </summary>
    public abstract class GraphicsDeviceControl : Control
    {
        protected GraphicsDeviceService graphicsDeviceService;

        ServiceContainer services = new ServiceContainer();

        /// <summary>
        /// The graphics device shared by all the controls.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceService.GraphicsDevice; }
        }

        /// <summary>
        /// Holds the IGraphicsDeviceService, so a ContentManager made with it can load.
        /// </summary>
        public ServiceContainer Services
        {
            get { return services; }
        }

        protected override void OnCreateControl()
        {
            // The designer has no device to offer.
            if (!DesignMode)
            {
                graphicsDeviceService = GraphicsDeviceService.AddRef(Handle, ClientSize.Width, ClientSize.Height);

                services.AddService<IGraphicsDeviceService>(graphicsDeviceService);

                Initialize();
            }

            base.OnCreateControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (graphicsDeviceService != null)
            {
                graphicsDeviceService.Release(disposing);
                graphicsDeviceService = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the device ready to draw this control: returns null when it can draw, or the
        /// reason why not.
        /// </summary>
        public string BeginDraw()
        {
            string deviceResetError = HandleDeviceReset();
            if (!string.IsNullOrEmpty(deviceResetError))
                return deviceResetError;

            // Several controls share the back buffer, so each draws into its own top left corner.
            Viewport viewport = new Viewport();
            viewport.X = 0;
            viewport.Y = 0;
            viewport.Width = ClientSize.Width;
            viewport.Height = ClientSize.Height;
            viewport.MinDepth = 0;
            viewport.MaxDepth = 1;

            GraphicsDevice.Viewport = viewport;

            return null;
        }

        /// <summary>
        /// Resets a device that needs it or whose back buffer is smaller than the control.
        /// </summary>
        string HandleDeviceReset()
        {
            bool deviceNeedsReset = false;

            switch (GraphicsDevice.GraphicsDeviceStatus)
            {
                case GraphicsDeviceStatus.Lost:
                    return "Graphics device lost";

                case GraphicsDeviceStatus.NotReset:
                    deviceNeedsReset = true;
                    break;

                default:
                    PresentationParameters pp = GraphicsDevice.PresentationParameters;
                    deviceNeedsReset = (ClientSize.Width > pp.BackBufferWidth) ||
                                       (ClientSize.Height > pp.BackBufferHeight);
                    break;
            }

            if (deviceNeedsReset)
            {
                try
                {
                    graphicsDeviceService.ResetDevice(ClientSize.Width, ClientSize.Height);
                }
                catch (Exception e)
                {
                    return "Graphics device reset failed\n\n" + e;
                }
            }

            return null;
        }

        /// <summary>
        /// Called once, when the control's window and the device exist.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// Draws the control.
        /// </summary>
        protected abstract void Draw(GameTime gameTime);
    }
}
