/*
 * Converts input, text-style and sound-status enums between the SFML binding and the framework's
 * own types, in both directions. Each method is a plain numeric cast, so a pair only corresponds
 * when both enums give matching members the same underlying values.
 */
using Smart2DGameFramework.Audio;
using Smart2DGameFramework.Window;

namespace Smart2DGameFramework.Utilities
{
    /// <summary>
    /// Should not be used overtly.
    /// <remarks> Used to convert enums between other libraries and smart2d.</remarks>
    /// </summary>
    public static class EnumTranslator
    {
        /// <summary>
        /// An explicit enum cast never throws: a value with no named SFML member passes through
        /// unchanged as an unnamed number.
        /// </summary>
        public static SFML.Window.KeyCode TranslateKeyCodeToSFML(KeyCode keyCode)
        {
            return (SFML.Window.KeyCode)keyCode;
        }

        public static SFML.Window.MouseButton TranslateMouseButtonToSFML(MouseButton mouseButton)
        {
            return (SFML.Window.MouseButton)mouseButton;
        }

        public static SFML.Window.JoyAxis TranslateJoyAxisToSFML(JoyAxis joyAxis)
        {
            return (SFML.Window.JoyAxis)joyAxis;
        }

        public static KeyCode TranslateKeyCodeToSmart2D(SFML.Window.KeyCode keyCode)
        {
            return (KeyCode)keyCode;
        }

        public static MouseButton TranslateMouseButtonToSmart2D(SFML.Window.MouseButton mouseButton)
        {
            return (MouseButton)mouseButton;
        }

        public static JoyAxis TranslateJoyAxisToSmart2D(SFML.Window.JoyAxis joyAxis)
        {
            return (JoyAxis)joyAxis;
        }

        /// <summary>
        /// The whole value is cast at once, so any combination of styles keeps its exact bits on
        /// the other side.
        /// </summary>
        public static SFML.Graphics.String2D.Styles TranslateTextStylesToSFML(Smart2DGameFramework.Graphics.Text.Styles style)
        {
            return (SFML.Graphics.String2D.Styles)style;
        }

        public static Smart2DGameFramework.Graphics.Text.Styles TranslateString2DStylesToSmart2D(SFML.Graphics.String2D.Styles style)
        {
            return (Smart2DGameFramework.Graphics.Text.Styles)style;
        }

        /// <summary>
        /// Sound status is translated the same way, relying on both enums numbering their states
        /// identically.
        /// </summary>
        public static SFML.Audio.SoundStatus TranslateSoundStatusToSFML(SoundStatus status)
        {
            return (SFML.Audio.SoundStatus)status;
        }

        public static SoundStatus TranslateSoundStatusToSmart2D(SFML.Audio.SoundStatus status)
        {
            return (SoundStatus)status;
        }
    }
}
