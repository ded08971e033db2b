/*
 * A test plan node holds a task factory, the configuration object that task edits, and an ordered
 * list of child nodes that point back through a parent link; the root of that tree is the plan. On
 * construction a node gets a new configuration reference id from a shared counter and, when its
 * task can configure, the task's default configuration. Validation and configure objects are made
 * afresh from the task each time they are needed. Cloning copies one node without its children,
 * and Renumber reassigns the reference ids of a subtree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace Rendalor.SELNOVAN.CombiTest.TestNode
{
    /// <summary>
    /// A node of a test plan: a task with its configuration, and its child nodes.
    /// </summary>
    [Serializable]
    public class Node : BaseNode, ITreeItem, ICloneable
    {
        /// <summary>
        /// Shared by every node; Interlocked.Increment in the constructor gives each new node the
        /// next id, even when nodes are made on several threads.
        /// </summary>
        private static int lastConfigRefId;

        private Collection<Node> testNodes = new Collection<Node>();
        private Node parent;
        private object configuration;
        private int configRefId;

        public Node(TaskFactory task, bool enabled, string name, bool isInstrument, bool floating, bool dontAllowFloatingInstrument)
            : base(name, task)
        {
            this.Enabled = enabled;
            this.IsInstrument = isInstrument;
            this.Floating = floating;
            this.DontAllowFloatingInstrument = dontAllowFloatingInstrument;
            this.configRefId = System.Threading.Interlocked.Increment(ref lastConfigRefId);
            IConfigure configure = ConfigureObject;
            // Null when there is no task or the task cannot configure, and the configuration then
            // stays null.
            if (configure != null)
            {
                this.configuration = configure.SetDefault();
            }
        }

        /// <summary>
        /// Makes a node without a task: TaskPresent is false, the configuration is null and
        /// Validated is true.
        /// </summary>
        public Node(string name, bool enabled, bool isInstrument, bool floating, bool dontAllowFloatingInstrument)
            : this(null, enabled, name, isInstrument, floating, dontAllowFloatingInstrument)
        {
        }

        public bool Enabled { get; set; }

        public bool IsInstrument { get; private set; }

        public bool Floating { get; private set; }

        public bool DontAllowFloatingInstrument { get; private set; }

        public bool Locked { get; set; }

        public bool SingleInstanceOnly { get; set; }

        public Collection<Node> TestNodes
        {
            get { return testNodes; }
        }

        public Node Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// The top node of the tree this node is in: the plan, once the node is in one.
        /// </summary>
        public Node Matriarch
        {
            get
            {
                Node node = this;
                while (node.parent != null)
                {
                    node = node.parent;
                }
                return node;
            }
        }

        public object Configuration
        {
            get { return configuration; }
        }

        /// <summary>
        /// The configuration handed to the task before it runs.
        /// </summary>
        public object ConfigController
        {
            get { return configuration; }
        }

        public int ConfigRefId
        {
            get { return configRefId; }
        }

        public bool TaskPresent
        {
            get { return this.Task != null; }
        }

        public bool Duplicatable
        {
            // Matriarch is the node itself when it has no parent, so a locked node, or any node in
            // a locked plan, cannot be duplicated.
            get { return !this.SingleInstanceOnly && !this.Locked && !this.Matriarch.Locked; }
        }

        public bool Validated
        {
            // Each read runs validation again, and ValidationMessage does the same, so reading
            // both validates twice.
            get { return Validate(out _); }
        }

        public string ValidationMessage
        {
            get
            {
                string message;
                Validate(out message);
                return message;
            }
        }

        private IConfigure ConfigureObject
        {
            get { return (this.Task != null && this.Task.CanConfigure) ? this.Task.CreateConfigureObject() : null; }
        }

        public void SetConfigRef(int configRef)
        {
            this.configRefId = configRef;
        }

        /// <summary>
        /// Adds the child at the front of this node's children.
        /// </summary>
        public void AddTestNodeChild(Node child)
        {
            // Inserting at index 0 reverses the order of calls: adding A then B leaves B before A.
            InsertTestNodeChild(0, child);
        }

        internal void InsertTestNodeChild(int index, Node child)
        {
            // The child is not detached from an earlier parent here; RemoveFromParent does that.
            child.parent = this;
            testNodes.Insert(index, child);
        }

        internal void RemoveFromParent()
        {
            if (parent != null)
            {
                parent.testNodes.Remove(this);
                parent = null;
            }
        }

        internal void SetConfiguration(object value)
        {
            this.configuration = value;
        }

        public void Sort(IComparer comparer)
        {
            var sorted = new List<Node>(testNodes);
            // List.Sort is not stable, so nodes the comparer calls equal may change order. The
            // same collection is then refilled, so references to TestNodes stay valid.
            sorted.Sort((x, y) => comparer.Compare(x, y));
            testNodes.Clear();
            foreach (Node node in sorted)
            {
                testNodes.Add(node);
            }
        }

        /// <summary>
        /// Gives this node and its descendants new configuration reference ids in tree order.
        /// </summary>
        public void Renumber()
        {
            // This node keeps its own id, and its descendants are numbered from 1 in depth-first
            // order: children A (with child A1) and B become A=1, A1=2, B=3.
            int number = 0;
            Renumber(this, ref number);
        }

        /// <summary>
        /// A copy of this node alone: same task factory, a copy of the configuration reference
        /// and no children.
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field, so the clone shares the task factory,
            // configuration object, configuration reference id and NodeRefId object with this
            // node.
            var clone = (Node)MemberwiseClone();
            clone.testNodes = new Collection<Node>();
            clone.parent = null;
            return clone;
        }

        public override string ToString()
        {
            // The configuration's text is used only when its type overrides ToString, so a
            // configuration without an override leaves just the name instead of a type name.
            if (configuration != null && configuration.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object))
            {
                string text = configuration.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    return this.Name + " - " + text;
                }
            }
            return this.Name;
        }

        private static void Renumber(Node node, ref int number)
        {
            foreach (Node child in node.testNodes)
            {
                child.configRefId = ++number;
                Renumber(child, ref number);
            }
        }

        private bool Validate(out string message)
        {
            message = string.Empty;
            if (this.Task != null && this.Task.CanValidate)
            {
                IValidate validate = this.Task.CreateValidationObject();
                if (validate != null && !validate.Validate())
                {
                    message = validate.ValidationMessage;
                    return false;
                }
            }
            return true;
        }
    }

    public static class TestNodeExtensions
    {
        /// <summary>
        /// The plan the node belongs to, or null when it is in no plan.
        /// </summary>
        public static TestPlan.Plan GetTestPlan(this BaseNode node)
        {
            var testNode = node as Node;
            // A root Plan is its own Matriarch and is returned; a node whose root is not a Plan
            // gives null.
            return testNode != null ? testNode.Matriarch as TestPlan.Plan : null;
        }

        public static bool IsTestPlan(this BaseNode node)
        {
            return node is TestPlan.Plan;
        }
    }
}
