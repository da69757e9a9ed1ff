/*
 * Wraps two map layer types so that their initialization is posted to the layer's dispatcher
 * instead of running inside the caller of Initialize.
 */
using System;
using System.Windows;
using ESRI.ArcGIS.Client.Toolkit.DataSources;
using ESRI.ArcGIS.Client;
using System.Security.AccessControl;
using System.Security.Principal;

namespace WELNEVEL.NAVIS.Commons
{
    public class SafeTiledLayer : ArcGISLocalTiledLayer
    {
        public override void Initialize()
        {
            // BeginInvoke returns at once and base.Initialize runs later on the dispatcher thread,
            // so the layer is not yet initialized when this method returns.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                SafeInitialize();
            }));
        }

        private void SafeInitialize()
        {
            
            base.Initialize();
        }
    }

    public class SafeWmtsLayer : WmtsLayer
    {
        public override void Initialize()
        {
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                SafeInitialize(); 
            }));
        }

        private void SafeInitialize()
        {
            base.Initialize();
        }
    }
}
