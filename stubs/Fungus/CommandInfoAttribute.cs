// Stand-in for Fungus.CommandInfoAttribute (Fungus): the category, name and help text of a command class.
using System;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName, string helpText)
        {
            Category = category;
            CommandName = commandName;
            HelpText = helpText;
        }

        public string Category { get; }
        public string CommandName { get; }
        public string HelpText { get; }
    }
}
