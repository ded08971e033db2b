using System;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

namespace Rendalor.SELNOVAN.CombiTest.TestNode
{
    /// <summary>
    /// Identifies one node for the life of the node, also across storing and loading.
    /// </summary>
    [Serializable]
    public class NodeRefId
    {
        private readonly Guid id = Guid.NewGuid();

        public override string ToString()
        {
            return id.ToString("N");
        }
    }

    [Serializable]
    public abstract class BaseNode
    {
        private readonly NodeRefId nodeIdentifier = new NodeRefId();

        protected BaseNode(string name, TaskFactory task)
        {
            this.Name = name;
            this.Task = task;
        }

        public string Name { get; protected set; }

        public TaskFactory Task { get; private set; }

        public NodeRefId NodeIdentifier
        {
            get { return nodeIdentifier; }
        }
    }

    /// <summary>
    /// A node of the preview tree that an instrument task is given of itself and its enabled
    /// descendants.
    /// </summary>
    public class PreviewNode
    {
        public PreviewNode(string name, TaskFactory task)
        {
            this.Name = name;
            this.Task = task;
        }

        public string Name { get; private set; }

        public TaskFactory Task { get; private set; }
    }

    public class NodeTree<T>
    {
        private readonly T root;
        private readonly System.Collections.ObjectModel.Collection<NodeTree<T>> children = new System.Collections.ObjectModel.Collection<NodeTree<T>>();

        public NodeTree(T root)
        {
            this.root = root;
        }

        public T Root
        {
            get { return root; }
        }

        public System.Collections.ObjectModel.Collection<NodeTree<T>> Children
        {
            get { return children; }
        }

        public void Add(NodeTree<T> child)
        {
            children.Add(child);
        }
    }
}
