/*
 * Gives the editable factor-cell template to every item except the one CalibrationModel whose Id
 * equals a fixed GUID, which gets the read-only template.
 */
using Catel.Data;
using ElveDex.Common.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ElveDex.Imaging.UI.Selectors
{
    public class FactorCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FactorCellTemplate { get; set; }
        public DataTemplate FactorCellReadOnlyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var model = item as CalibrationModel;
            // The as-cast turns any non-calibration item into null, so such items skip this test
            // and get the editable template.
            if (model != null && model.Id == Guid.Parse("7c427900-5a8d-40d1-afef-6358ef392478"))
            {
                return FactorCellReadOnlyTemplate;
            }
            return FactorCellTemplate;
        }
    }
}
