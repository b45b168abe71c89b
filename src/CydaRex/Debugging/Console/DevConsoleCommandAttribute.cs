/*
 * Marks a method or property to be registered as a console command, carrying an optional Name,
 * Specifier and Options. Specifier adds a double-dash prefix to any value, so "-v" and "v" both
 * become "--v"; null or empty values are ignored.
 */
using System;

namespace CydaRex.Debugging.Console
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class DevConsoleCommandAttribute : Attribute
    {
        public DevConsoleCommandAttribute()
        {
        }
        public DevConsoleCommandAttribute(string name)
            : this()
        {
            Name = name;
        }

        public string Name;
        public string Specifier
        {
            get { return _specifier; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _specifier = "--" + value.TrimStart('-');
                }
            }
        }
        public DevConsoleCommandOptions Options = DevConsoleCommandOptions.CanReadWrite;

        private string _specifier;
    }
}
