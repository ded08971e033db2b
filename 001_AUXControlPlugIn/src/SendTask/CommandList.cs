/*
 * Holds the ordered commands a send task transmits plus an enabled flag, and serves as the
 * serializable configuration that the send task stores and edits.
 */
using System;
using System.Collections.ObjectModel;

namespace AUXControlPlugIn.SendTask
{
	[Serializable]
	public class CommandList
    {
		private Collection<Command> commands;
		private bool enabled;

		public CommandList()
		{
			this.commands = new Collection<Command>();
			this.enabled = true;
		}

		public Collection<Command> Commands
		{
			get
			{
				return commands;
			}
		}

	    public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		#region Overrides
		public override int GetHashCode()
		{
			// XOR makes the hash order-independent: lists [a, b] and [b, a] hash alike.
			int hash = commands.Count.GetHashCode();

			foreach (Command cmd in commands)
			{
				hash = hash ^ cmd.GetHashCode();
			}

			return hash;
		}

		/// <summary>
		/// An empty list gives "No commands.", one command gives that command's own text, and three
		/// give "3 commands.".
		/// </summary>
		public override string ToString()
		{
			if (commands.Count == 0)
			{
				return "No commands.";
			}
			else if (commands.Count == 1)
			{
				return commands[0].ToString();
			}
			else
			{
				return (commands.Count).ToString() + " commands.";
			}
		}
		#endregion
    }
}
