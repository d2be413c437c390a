// Stand-in: the instrument framework's SCPI command tree (nodes, lookup, command line parsing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Keysight.Ccl.Api
{
    public interface IScpiFactoryObject
    {
        bool Enabled { get; set; }
    }
}

namespace Keysight.Ccl.Api.UI.Scpi
{
    public enum ScpiStatusNumber
    {
        SCPI_WRONG_FILE_EXTENSION = -257
    }

    public class ScpiNode
    {
        private readonly Action<string[]> _command;
        private readonly Func<string[], string> _query;

        public ScpiNode(string name, Action<string[]> command, Func<string[], string> query)
        {
            Name = name.TrimStart(':');
            _command = command;
            _query = query;
        }

        public string Name { get; }
        public IList<ScpiNode> Children { get; } = new List<ScpiNode>();

        public ScpiNode FindChild(string name)
        {
            return Children.FirstOrDefault(c => c.Matches(name));
        }

        public ScpiNode AddChild(ScpiNode child)
        {
            Children.Add(child);
            return child;
        }

        // "MMEMory" matches "MMEM" (the uppercase letters and digits) or "MMEMORY", case-blind.
        private bool Matches(string word)
        {
            string shortForm = new string(Name.Where(c => !char.IsLower(c)).ToArray());
            return string.Equals(word, Name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(word, shortForm, StringComparison.OrdinalIgnoreCase);
        }

        internal string Run(string[] args, bool query)
        {
            if (query && _query != null)
                return _query(args);
            if (!query && _command != null)
            {
                _command(args);
                return null;
            }
            throw new InvalidOperationException("Undefined header: " + Name + (query ? "?" : ""));
        }
    }

    public class ScpiTree
    {
        private readonly ScpiNode _root = new ScpiNode("", null, null);

        public ScpiNode AddNodeToRoot(string name, Action<string[]> command, Func<string[], string> query)
        {
            return _root.AddChild(new ScpiNode(name, command, query));
        }

        /// <summary>Walks a colon path (":MMEMory:STORe") from the root; null when a level is missing.</summary>
        public ScpiNode FindNode(string path)
        {
            ScpiNode node = _root;
            foreach (string word in path.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node = node.FindChild(word);
                if (node == null)
                    return null;
            }
            return node;
        }

        /// <summary>Runs one line: header, a space, comma-separated arguments (quotes stripped).
        /// A header ending in '?' calls the query and returns its answer.</summary>
        public string Execute(string line)
        {
            // Takes one command only; SCPI also allows several per line, split by ';'.
            line = line.Trim();
            int space = line.IndexOf(' ');
            string header = space < 0 ? line : line.Substring(0, space);
            bool query = header.EndsWith("?");
            ScpiNode node = FindNode(header.TrimEnd('?'));
            if (node == null)
                throw new InvalidOperationException("Undefined header: " + header);
            return node.Run(space < 0 ? new string[0] : SplitArgs(line.Substring(space + 1)), query);
        }

        private static string[] SplitArgs(string text)
        {
            var args = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                // Either quote mark toggles quoting here; in SCPI strings the other mark is
                // literal and a doubled mark gives one.
                if (c == '"' || c == '\'')
                    quoted = !quoted;
                else if (c == ',' && !quoted)
                {
                    args.Add(current.ToString().Trim());
                    current.Clear();
                }
                else
                    current.Append(c);
            }
            args.Add(current.ToString().Trim());
            return args.ToArray();
        }
    }
}
