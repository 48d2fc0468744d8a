/*
 * Wraps one parameter node as a leaf of the parameter tree, reading its name, display name and
 * description straight from the node. The leaf builds its parameter view model on demand and
 * applies its float precision at that moment. Clones share the node but build their own model.
 */
using System.Diagnostics;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    internal interface ILeaf : INodeBasedItem
    {
        BaseParameterModel ParameterModel { get; }
    }

    [DebuggerDisplay("Name = {Name}")]
    internal class Leaf : BaseItem, ILeaf
    {
        private readonly ParameterNode node;
        /// <summary>
        /// Null until ParameterModel is first read.
        /// </summary>
        private BaseParameterModel model;

        public Leaf(ParameterNode node, IBaseItem parent)
            : base(parent)
        {
            this.node = node;
        }

        public ParameterNode Node
        {
            get
            {
                return node;
            }
        }

        public override string Name
        {
            get
            {
                return node.Name;
            }
        }

        public override string DisplayName
        {
            get
            {
                return node.DisplayName;
            }
        }

        public override string Description
        {
            get
            {
                // Read from the parameter on every access, not cached.
                return node.Parameter.GetDescription();
            }
        }

        public override IBaseItem Clone(bool cloneChildItems, bool initVisualPath, IBaseItem newParent)
        {
            // A null newParent keeps the clone under this leaf's parent; precision is copied
            // before the clone's model exists, so the clone's model picks it up.
            var clone = new Leaf(node, newParent ?? Parent);
            clone.FloatDisplayPrecision = FloatDisplayPrecision;
            if (initVisualPath)
            {
                clone.VisualPath = GetVisualPath();
            }

            return clone;
        }

        /// <summary>
        /// Built lazily on first access and then cached. A change to FloatDisplayPrecision after
        /// the first access does not reach the cached model.
        /// </summary>
        public BaseParameterModel ParameterModel
        {
            get
            {
                if (model != null)
                {
                    return model;
                }

                model = ParameterModelBuilder.Build(node.Parameter);

                var floatModel = model as FloatParameterModel;
                // Only float models take the precision; other model kinds are returned as built.
                if (floatModel != null)
                {
                    floatModel.DisplayPrecision = FloatDisplayPrecision;
                }

                return model;
            }
        }

        /// <summary>
        /// Set it before ParameterModel is first read, or it has no effect.
        /// </summary>
        public int FloatDisplayPrecision { get; set; }
    }
}
