/*
 * Stand-in for the map renderer's layers (ESRI.ArcGIS.Client), which are not rebuilt here: plain
 * layers that draw nothing and load no tiles, so that the library's own layers build and run.
 */
using System.Windows;

namespace ESRI.ArcGIS.Client
{
    public class Layer : DependencyObject
    {
        public virtual void Initialize()
        {
        }
    }

    public class ArcGISLocalTiledLayer : Layer
    {
    }
}

namespace ESRI.ArcGIS.Client.Toolkit.DataSources
{
    public class WmtsLayer : ESRI.ArcGIS.Client.Layer
    {
    }
}
