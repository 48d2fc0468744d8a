/*
 * Event data carrying the single parameter an event concerns, fixed at construction.
 */
using System;

namespace Basler.Pylon.Controls.Common.Cameras{
    public sealed class ParameterEventArgs : EventArgs{
        public ParameterEventArgs( IParameter parameter )
        {
            Parameter = parameter;
        }

        public IParameter Parameter { get; private set; }
    }
}
