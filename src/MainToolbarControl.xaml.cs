/*
 * Fills the ToolStack panel with the MEF-imported menu controls registered as toolbar items and
 * re-arranges them each time the imports are satisfied or recomposed. Controls that dropped out of
 * the import set are detached from their panel. The toolbar controls are then placed in several
 * passes keyed on Registration.Index, and the placed set is kept for the next recomposition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Markup;
using WELNEVEL.Framework.Rawe.Core;
using NLog;


namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// Interaction logic for MainToolbarControl.xaml
    /// </summary>
    [Export()]
    public partial class MainToolbarControl : UserControl, IPartImportsSatisfiedNotification
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();


        [ImportMany(AllowRecomposition = true)]
        private IEnumerable<MenuControl> _menuControls;

        /// <summary>
        /// Toolbar controls placed by the previous pass; null before the first composition.
        /// </summary>
        private MenuControl[] _loadedToolControls = null;

        public MainToolbarControl()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
            try
            {

                // On recomposition, controls that are no longer exported are removed from their
                // parent panel before the stack is rebuilt.
                if (_loadedToolControls != null)
                {
                    var currentControls = _menuControls.Intersect(_loadedToolControls);

                    foreach (var control in _loadedToolControls)
                    {
                        if (!currentControls.Contains(control))
                        {
                            (control.Control.Parent as Panel).Children.Remove(control.Control);
                        }
                    }

                    _loadedToolControls = null;
                }

                // A lazy query: every later use, including each res.Count(), reads _menuControls
                // again.
                var res = _menuControls.Where(mc => mc.Registration.MenuType == MenuControlType.Toolbar).OrderByDescending(c => c.Registration.Index);

                // Non-separators are sized to 34 by 34. Remove before Add moves a control already
                // in the stack instead of adding it twice.
                res.ForEach(
                    c =>
                    {
                        if (!(c.Control is Separator))
                        {
                            c.Control.Width = 34;
                            c.Control.Height = 34;
                            c.Control.Margin = new System.Windows.Thickness(2);
                        }
                        ToolStack.Children.Remove(c.Control);
                        ToolStack.Children.Add(c.Control);
                    }
                );

                res.Where(c => c.Registration.Index > res.Count()).OrderBy(c => c.Registration.Index).ForEach(c =>
                {
                    ToolStack.Children.Remove(c.Control);
                    ToolStack.Children.Add(c.Control);
                });
            
                // Each control in this range is inserted at the start of the toolbar block, so
                // taking them in descending order leaves them ascending. With controls indexed 2,
                // 1, 0 and no other children: c2 goes to 0, then c1 to 0 giving c1,c2, then c0
                // giving c0,c1,c2.
                res.Where(c => c.Registration.Index >= 0 && c.Registration.Index <= res.Count()).ForEach(c =>
                {
                    int index = ToolStack.Children.Count - res.Count();
                    ToolStack.Children.Remove(c.Control);
                    ToolStack.Children.Insert(index, c.Control);
                });

                // Negative indices count back from res.Count(): with three toolbar controls, Index
                // -1 is inserted at position 2.
                res.Where(c => c.Registration.Index < 0).ForEach(c =>
                {
                    ToolStack.Children.Remove(c.Control);
                    int index = res.Count() + c.Registration.Index;
                    ToolStack.Children.Insert(index, c.Control);
                });

                _loadedToolControls = res.ToArray();
            }
            catch (Exception e)
            {
                // Logged, then rethrown to the composition caller.
                logger.ErrorException(null,e);
                throw;
            }
			
        }
    }
}
