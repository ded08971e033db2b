using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;

[assembly: InternalsVisibleTo("CombiTest.Tests")]

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Starts the program: loads the plug-ins, registers the node converters and shows the main
    /// window with the plug-ins' capabilities.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The converter map is process-wide, so the converters are registered once, before any
        /// member of the program runs.
        /// </summary>
        static Program()
        {
            foreach (IObjectToTestNodeConverter converter in new IObjectToTestNodeConverter[] { new CapabilityConverter(), new CapabilityTreeNodeConverter() })
            {
                try
                {
                    ObjectToTestNodeController.AddConverter(converter);
                }
                catch (ArgumentException)
                {
                    // Another part of the process registered a converter for this type already.
                }
            }
        }

        /// <summary>
        /// The main entry point: the optional argument names a catalog file of test plans to open.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Extensions and stored plans name assemblies that were loaded from the plug-in
            // folder, where the default probing does not look.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ReadOnlyCollection<Instrument> instruments = LoadPlugIns(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlugIns"));
            MainForm mainForm = new MainForm(instruments, CreateCapabilityTree(instruments));
            if (args.Length > 0)
            {
                mainForm.StartupFileName = args[0];
            }

            Application.Run(mainForm);
        }

        /// <summary>
        /// Creates one instance of each public, non-abstract Instrument subclass found in the DLLs
        /// of the folder. A plug-in that fails to load is shown to the user and skipped.
        /// </summary>
        /// <param name="folder">The plug-in folder</param>
        /// <returns>The instruments, in file name order</returns>
        internal static ReadOnlyCollection<Instrument> LoadPlugIns(string folder)
        {
            List<Instrument> instruments = new List<Instrument>();
            if (!Directory.Exists(folder))
            {
                return instruments.AsReadOnly();
            }

            string[] fileNames = Directory.GetFiles(folder, "*.dll");
            Array.Sort(fileNames, StringComparer.OrdinalIgnoreCase);
            foreach (string fileName in fileNames)
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(fileName).GetExportedTypes())
                    {
                        if (type.IsSubclassOf(typeof(Instrument)) && !type.IsAbstract)
                        {
                            instruments.Add((Instrument)Activator.CreateInstance(type));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message names every nested cause, e.g. the extension kind that failed
                    // and why.
                    StringBuilder message = new StringBuilder();
                    for (Exception cause = ex; cause != null; cause = cause.InnerException)
                    {
                        if (!(cause is TargetInvocationException))
                        {
                            message.AppendLine(cause.Message);
                        }
                    }

                    MessageBox.Show(message.ToString(), "Plug-in " + Path.GetFileName(fileName) + " not loaded", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return instruments.AsReadOnly();
        }

        /// <summary>
        /// Builds the capability tree shown to the user: one root per instrument, with its
        /// capabilities below it.
        /// </summary>
        /// <param name="instruments">The instruments</param>
        /// <returns>The roots of the tree</returns>
        internal static ReadOnlyCollection<CapabilityTreeNode> CreateCapabilityTree(IEnumerable<Instrument> instruments)
        {
            List<CapabilityTreeNode> roots = new List<CapabilityTreeNode>();
            foreach (Instrument instrument in instruments)
            {
                roots.Add(CreateCapabilityTreeNode(instrument, instrument.Information));
            }

            return roots.AsReadOnly();
        }

        private static CapabilityTreeNode CreateCapabilityTreeNode(Capability capability, string infoText)
        {
            CapabilityTreeNode node = new CapabilityTreeNode(capability.Name, infoText, null, true, capability, capability.SeparatorOnly);
            foreach (Capability child in capability.Capabilities.Values)
            {
                node.Nodes.Add(CreateCapabilityTreeNode(child, null));
            }

            return node;
        }

        /// <summary>
        /// Returns the loaded assembly with the requested full name, or null.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.FullName == args.Name)
                {
                    return assembly;
                }
            }

            return null;
        }
    }
}
