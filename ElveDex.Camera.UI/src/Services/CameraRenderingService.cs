/*
 * Keeps one WriteableBitmapRenderer per camera and points Renderer at the current camera's
 * renderer, creating it the first time that camera becomes current. Entries stay in the dictionary
 * for the service's lifetime, so switching back to a camera reuses its renderer. GetRenderer only
 * finds cameras that have been current at least once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Rendering;

namespace ElveDex.Camera.UI.Services
{
    public class CameraRenderingService : ICameraRenderingService
    {
        #region Constructors
        public CameraRenderingService(ICameraManager cameraManager)
        {
            this.cameraManager = cameraManager;
            this.renderers = new Dictionary<ICamera, IRenderer>();

            cameraManager.CurrentCameraChanged += this.OnCurrentCameraChanged;
        }
        #endregion

        #region Properties
        public IRenderer Renderer
        {
            get;
            private set;
        }
        #endregion

        public IRenderer GetRenderer(ICamera camera)
        {
            // Returns null instead of throwing for a camera that was never made current.
            if (!this.renderers.ContainsKey(camera))
            {
                return null;
            }

            return this.renderers[camera];
        }

        #region Event Handlers
        private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
        {
            this.UpdateRenderer();
        }
        #endregion

        #region Methods
        private void UpdateRenderer()
        {
            ICamera currentCamera = this.cameraManager.CurrentCamera;
            // Clearing the selection clears Renderer but keeps the cached renderers.
            if (currentCamera == null)
            {
                this.Renderer = null;
                return;
            }

            IRenderer renderer;
            if (this.renderers.ContainsKey(currentCamera))
            {
                renderer = this.renderers[currentCamera];
            }
            else
            {
                renderer = new WriteableBitmapRenderer { IsVisible = true };
                this.renderers.Add(currentCamera, renderer);
            }
            this.Renderer = renderer;
        }
        #endregion

        #region Fields
        private readonly ICameraManager cameraManager;
        private readonly Dictionary<ICamera, IRenderer> renderers;
        #endregion
    }
}
