/*
 * Wraps a native CSFML sprite bound to one Texture. The constructor shows the whole texture, and
 * TextureRectangle can narrow it to a part. The overrides pass the handle and transform values to
 * the matching sprite calls, and the finalizer destroys the sprite.
 */
using System;
using SFML;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// A textured rectangle: the whole texture, or the part given by TextureRectangle.
    /// </summary>
    public class Sprite : GraphicalObject
    {
        private readonly IntPtr _handle = Native.sfSprite_create();
        private Texture _texture;
        private Rectangle _textureRectangle;

        public Sprite(Texture texture)
        {
            _texture = texture;
            // Passing true makes CSFML reset the sprite's texture rectangle to the full texture,
            // which matches the _textureRectangle set on the next line.
            Native.sfSprite_setTexture(_handle, texture.Handle, true);
            _textureRectangle = new Rectangle(Vector2.Zero, texture.Size);
        }

        ~Sprite() { Native.sfSprite_destroy(_handle); }

        public Texture Texture { get { return _texture; } }

        public Rectangle TextureRectangle
        {
            get { return _textureRectangle; }
            set
            {
                _textureRectangle = value;
                // The casts to int drop the fraction, so a Left of 2.7 becomes 2.
                Native.sfSprite_setTextureRect(_handle, new IntRect { Left = (int)value.Left, Top = (int)value.Top, Width = (int)value.Size.X, Height = (int)value.Size.Y });
            }
        }

        internal override IntPtr Handle { get { return _handle; } }

        internal override void Apply(IntPtr h, Vector2f position, float rotation, Vector2f scale, Vector2f origin, Color4 color)
        {
            Native.sfSprite_setPosition(h, position);
            Native.sfSprite_setRotation(h, rotation);
            Native.sfSprite_setScale(h, scale);
            Native.sfSprite_setOrigin(h, origin);
            // The colour is multiplied with the texture's pixels, so white leaves the picture
            // unchanged.
            Native.sfSprite_setColor(h, color);
        }

        internal override FloatRect GetBounds(IntPtr h) { return Native.sfSprite_getGlobalBounds(h); }

        internal override void Draw(IntPtr window, IntPtr h) { Native.sfRenderWindow_drawSprite(window, h, IntPtr.Zero); }
    }
}
