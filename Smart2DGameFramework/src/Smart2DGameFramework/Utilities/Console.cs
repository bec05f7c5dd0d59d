using System;
using System.Collections.Generic;
using Smart2DGameFramework.Graphics;

namespace Smart2DGameFramework.Utilities
{
    public class CommandExecutedEventArgs : EventArgs
    {
        private readonly string _fullCommand;
        public CommandExecutedEventArgs(string fullCommand) { _fullCommand = fullCommand; }

        /// <summary>
        /// The whole line that was entered.
        /// </summary>
        public string FullCommand { get { return _fullCommand; } }
    }

    /// <summary>
    /// A console over the game: while Visible it takes the typed text, shows it, and runs a line
    /// on Enter by raising CommandExecuted.
    /// </summary>
    public class Console
    {
        private const int ShownLines = 10;
        private readonly List<string> _lines = new List<string>();
        private string _input = "";
        private Text _text;

        public bool Visible;

        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        /// <summary>
        /// The line being typed.
        /// </summary>
        public string Input { get { return _input; } }

        /// <summary>
        /// Takes one typed character: Enter runs the line, Backspace deletes, others are added.
        /// </summary>
        public void TextEntered(int unicode)
        {
            if (unicode == '\r' || unicode == '\n')
            {
                string command = _input;
                _input = "";
                _lines.Add("> " + command);
                if (_lines.Count > ShownLines) _lines.RemoveAt(0);
                if (CommandExecuted != null) CommandExecuted(this, new CommandExecutedEventArgs(command));
            }
            else if (unicode == '\b')
            {
                if (_input.Length > 0) _input = _input.Substring(0, _input.Length - 1);
            }
            else if (unicode >= ' ' && unicode != 127)
                _input += char.ConvertFromUtf32(unicode);
        }

        public void Render(GameHandler game)
        {
            if (!Visible) return;
            if (_text == null)
            {
                _text = new Text("", Font.Arial, 16);
                _text.Position = new Vector2(4, 4);
            }
            float height = (ShownLines + 1) * 20 + 8;
            Vertex[] back = new Vertex[4];
            Vector2[] corners = { Vector2.Zero, new Vector2(game.Window.Width, 0), new Vector2(game.Window.Width, height), new Vector2(0, height) };
            for (int i = 0; i < 4; i++) { back[i].Position = corners[i]; back[i].Color = new Color(0, 0, 0, 200); }
            game.RenderVertices(back, 0, 4, PrimitiveType.Quads);
            _text.DisplayedString = string.Join("\n", _lines) + (_lines.Count > 0 ? "\n" : "") + "> " + _input + "_";
            _text.Render(game);
        }
    }
}
