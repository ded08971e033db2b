using System;
using System.Collections.Generic;
using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan.InsertLocationCheckers;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    /// <summary>
    /// The root node of a test plan: its run settings, its lock, and the rules for where nodes go.
    /// A node goes under a node named like the parent of its capability; an instrument goes under
    /// the plan.
    /// </summary>
    [Serializable]
    public class Plan : Node, ICatalogItem<Properties>
    {
        public const int MaximumNumberOfNodes = 1000;

        private string password;
        private bool dirtyNotSaved;
        private Properties properties;

        public Plan(string name)
            : base(null, true, name, false, false, false)
        {
            this.RunSettings = new RunSettings();
            this.properties = new Properties(name);
        }

        public RunSettings RunSettings { get; set; }

        public Severity DiagFilterLevel { get; set; }

        public bool DirtyNotSaved
        {
            get { return dirtyNotSaved; }
        }

        public Properties Properties
        {
            get { return properties; }
        }

        public void Rename(string name)
        {
            this.Name = name;
            this.properties.Name = name;
            this.dirtyNotSaved = true;
        }

        public void SetDirty()
        {
            this.dirtyNotSaved = true;
        }

        public void ClearDirtyNotSaved()
        {
            this.dirtyNotSaved = false;
        }

        public void Lock(string password)
        {
            this.password = password;
            this.Locked = true;
        }

        /// <summary>
        /// Returns false, and stays locked, when the password is wrong.
        /// </summary>
        public bool Unlock(string password)
        {
            if (this.Locked && this.password != password)
            {
                return false;
            }
            this.Locked = false;
            this.password = null;
            return true;
        }

        public void RemoveTestNode(Node node)
        {
            node.RemoveFromParent();
            dirtyNotSaved = true;
        }

        /// <summary>
        /// Adds a node (with the parents built above it) as the first child of the target or as
        /// the target's next sibling. Returns the node that was placed, or null when refused.
        /// </summary>
        public Node AddTestNodeAtPosition(Node node, Node target, InsertNodeLocation location)
        {
            if (node == null || target == null || this.Locked)
            {
                return null;
            }
            // A node of this plan is moved; a new node is placed with the parents built above it.
            Node top = node.Matriarch == this ? node : node.Matriarch;
            if (top == node && node.Parent != null)
            {
                if (IsAncestorOf(node, target))
                {
                    return null;
                }
                node.RemoveFromParent();
            }
            if (location == InsertNodeLocation.Before)
            {
                target.InsertTestNodeChild(0, top);
            }
            else if (location == InsertNodeLocation.After && target.Parent != null)
            {
                target.Parent.InsertTestNodeChild(target.Parent.TestNodes.IndexOf(target) + 1, top);
            }
            else
            {
                return null;
            }
            dirtyNotSaved = true;
            return top;
        }

        /// <summary>
        /// Finds where an item may go when dropped on the target. For a capability whose parents
        /// the target lacks, the item becomes the topmost capability that must be created; when the
        /// target already holds the next parent, the target moves down to it.
        /// </summary>
        public InsertNodeLocation CheckAddPossible(ref ITreeItem item, ref Node target, InsertionType type)
        {
            if (item == null || target == null || this.Locked)
            {
                return InsertNodeLocation.NotPossible;
            }
            var capability = item as Capability;
            if (capability != null)
            {
                return CheckCapability(ref item, ref target, capability);
            }
            var node = item as Node;
            if (node == null || node.Parent == null || node == target || IsAncestorOf(node, target))
            {
                return InsertNodeLocation.NotPossible;
            }
            if (target.Name == node.Parent.Name && target.IsTestPlan() == node.Parent.IsTestPlan())
            {
                return InsertNodeLocation.Before;
            }
            if (target.Parent != null && target.Parent.Name == node.Parent.Name && target.Parent.IsTestPlan() == node.Parent.IsTestPlan())
            {
                return InsertNodeLocation.After;
            }
            return InsertNodeLocation.NotPossible;
        }

        /// <summary>
        /// Shows the node's configuration dialog and keeps the edited configuration. Returns true
        /// when the node got a configuration back.
        /// </summary>
        public bool EditTestNode(Node node)
        {
            if (node == null || node.Task == null || !node.Task.CanConfigure || this.Locked)
            {
                return false;
            }
            IConfigure configure = node.Task.CreateConfigureObject();
            object edited = configure.ShowConfig(node.Configuration);
            if (edited == null)
            {
                return false;
            }
            node.SetConfiguration(edited);
            configure.SetConfig(edited);
            dirtyNotSaved = true;
            return true;
        }

        /// <summary>
        /// Adds a copy of the node and its children after it, with the same task factories and
        /// copies of their configurations.
        /// </summary>
        public Node DuplicateTestNode(Node node)
        {
            if (node == null || node.Parent == null || !node.Duplicatable)
            {
                return null;
            }
            if (CountNodes(this) + CountNodes(node) > MaximumNumberOfNodes + 1)
            {
                throw new MaximumNodesReachedException(MaximumNumberOfNodes);
            }
            Node copy = Copy(node);
            node.Parent.InsertTestNodeChild(node.Parent.TestNodes.IndexOf(node) + 1, copy);
            dirtyNotSaved = true;
            return copy;
        }

        private InsertNodeLocation CheckCapability(ref ITreeItem item, ref Node target, Capability capability)
        {
            // The chain of capabilities from the instrument down to the item.
            var chain = new List<Capability>();
            for (Capability cap = capability; cap != null; cap = cap.Parent)
            {
                chain.Insert(0, cap);
            }
            if (target.IsTestPlan())
            {
                // An existing node for the next capability of the chain is used as the target.
                Node existing = FindChild(target, chain[0].Name);
                if (existing == null || chain.Count == 1)
                {
                    item = chain[0];
                    return InsertNodeLocation.Before;
                }
                target = existing;
            }
            Node dropTarget = target;
            int index = chain.FindIndex(cap => cap.Name == dropTarget.Name);
            if (index < 0)
            {
                // A sibling of the item's parent chain: the item goes after it.
                int siblingIndex = chain.FindIndex(cap => dropTarget.Parent != null && cap.Parent != null && cap.Parent.Name == dropTarget.Parent.Name && cap.Name != dropTarget.Name);
                if (siblingIndex >= 0 && target.Parent.IsTestPlan() == (chain[siblingIndex].Parent == null))
                {
                    item = chain[siblingIndex];
                    return InsertNodeLocation.After;
                }
                if (chain.Count == 1 && target.Parent != null && target.Parent.IsTestPlan() && target.IsInstrument)
                {
                    return InsertNodeLocation.After;
                }
                return InsertNodeLocation.NotPossible;
            }
            if (index == chain.Count - 1)
            {
                // Dropped on a node of the item's own kind: it goes after it.
                return target.Parent != null ? InsertNodeLocation.After : InsertNodeLocation.NotPossible;
            }
            while (index + 1 < chain.Count - 1)
            {
                Node existing = FindChild(target, chain[index + 1].Name);
                if (existing == null)
                {
                    break;
                }
                target = existing;
                index++;
            }
            item = chain[index + 1];
            return InsertNodeLocation.Before;
        }

        private static Node FindChild(Node parent, string name)
        {
            foreach (Node child in parent.TestNodes)
            {
                if (child.Name == name)
                {
                    return child;
                }
            }
            return null;
        }

        private static bool IsAncestorOf(Node node, Node other)
        {
            for (Node current = other; current != null; current = current.Parent)
            {
                if (current == node)
                {
                    return true;
                }
            }
            return false;
        }

        private static int CountNodes(Node node)
        {
            int count = 1;
            foreach (Node child in node.TestNodes)
            {
                count += CountNodes(child);
            }
            return count;
        }

        private static Node Copy(Node node)
        {
            var copy = new Node(node.Task, node.Enabled, node.Name, node.IsInstrument, node.Floating, node.DontAllowFloatingInstrument)
            {
                Locked = node.Locked,
                SingleInstanceOnly = node.SingleInstanceOnly
            };
            copy.SetConfiguration(CopyConfiguration(node.Configuration));
            for (int i = node.TestNodes.Count - 1; i >= 0; i--)
            {
                copy.AddTestNodeChild(Copy(node.TestNodes[i]));
            }
            return copy;
        }

        private static object CopyConfiguration(object configuration)
        {
            if (configuration == null || !configuration.GetType().IsSerializable)
            {
                return configuration;
            }
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, configuration);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }
    }

    [Serializable]
    public class MaximumNodesReachedException : Exception
    {
        public MaximumNodesReachedException(int maximumNumberOfNodes)
            : base(string.Format("The maximum number of test nodes ({0}) has been reached.", maximumNumberOfNodes))
        {
            this.MaximumNumberOfNodes = maximumNumberOfNodes;
        }

        protected MaximumNodesReachedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public int MaximumNumberOfNodes { get; private set; }
    }
}
