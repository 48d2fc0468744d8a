using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Catel.Data;

namespace ElveDex.Imaging.Models
{
    /// <summary>
    ///     A List of graphics primitives. Wrapped up in this class, so it can be serialized by catel.
    /// </summary>
    [Serializable]
    public class GraphicPrimitivesList : SavableModelBase<GraphicPrimitivesList>
    {        
        public GraphicPrimitivesList()
        {            
        }

        /// <summary>
        /// Serialization constructor that Catel uses to rebuild the list from saved data.
        /// </summary>
        public GraphicPrimitivesList(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Registered with Catel so that the list takes part in Catel's change tracking and
        /// serialization.
        /// </summary>
        public static readonly PropertyData GraphicPrimitivesProperty = RegisterProperty("GraphicPrimitives", typeof(List<GraphicPrimitiveModelBase>));
        public List<GraphicPrimitiveModelBase> GraphicPrimitives
        {
            get { return GetValue<List<GraphicPrimitiveModelBase>>(GraphicPrimitivesProperty); }
            set { SetValue(GraphicPrimitivesProperty, value); }
        }
    }
}
