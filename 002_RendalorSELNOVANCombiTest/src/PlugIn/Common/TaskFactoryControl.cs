using System;
using System.Reflection;

namespace Rendalor.SELNOVAN.CombiTest.PlugIn.Common
{
    /// <summary>
    /// Creates a task factory of a plug-in's type, through its (path, instrument, selected task
    /// factory) constructor where it has one, else through its parameterless one.
    /// </summary>
    public class TaskFactoryControl
    {
        private const BindingFlags Constructors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly Type taskFactoryType;

        public TaskFactoryControl(Type taskFactoryType)
        {
            this.taskFactoryType = taskFactoryType;
        }

        public TaskFactory CreateInstance(string path, Instrument instrument, TaskFactory selectedTaskFactory)
        {
            if (taskFactoryType == null)
            {
                return null;
            }
            ConstructorInfo constructor = taskFactoryType.GetConstructor(Constructors, null,
                new[] { typeof(string), typeof(Instrument), typeof(TaskFactory) }, null);
            if (constructor != null)
            {
                return (TaskFactory)constructor.Invoke(new object[] { path, instrument, selectedTaskFactory });
            }
            return (TaskFactory)Activator.CreateInstance(taskFactoryType, true);
        }
    }
}
