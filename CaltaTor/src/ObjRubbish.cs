/*
 * A falling piece of rubbish. It takes the region of the shared rubbish texture that matches its
 * kind, puts its origin at the centre of that region, and adds a fixed rotation step on every
 * update, so it spins at a constant rate.
 */
using System;
using Smart2DGameFramework;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Logic;

namespace CaltaTor
{
    public class ObjRubbish : GraphicalSceneEnity
    {
        private Sprite _spr;
        /// <summary>
        /// Rotation added each update; its sign sets the spin direction, e.g. 0.5 gives 30 after 60
        /// updates.
        /// </summary>
        private float _rot;

        public enum Type
        {
            Paper,
            Plastic,
            Glass,
            Metal
        }

        public Sprite Sprite
        {
            get { return _spr; }
        }

        public ObjRubbish(GameHandler game, GameScene scene, Vector2 velocity, Type type, Vector2 position,
            float rotation) : base(game, scene)
        {
            _spr = new Sprite(game.Content.Textures["rubbish"]);

            // A value outside the four cases leaves the sprite's default texture rectangle in
            // place.
            switch (type)
            {
                case Type.Paper:
                    _spr.TextureRectangle = Program.PaperRectangle;
                    break;
                case Type.Plastic:
                    _spr.TextureRectangle = Program.PlasticRectangle;
                    break;
                case Type.Glass:
                    _spr.TextureRectangle = Program.GlassRectangle;
                    break;
                case Type.Metal:
                    _spr.TextureRectangle = Program.MetalRectangle;
                    break;
            }

            Graphics = _spr;

            Velocity = velocity;
            Position = position;
            // The origin is the centre of the chosen region, e.g. Metal's 50-wide region gives an
            // X origin of 25, so rotation pivots about the middle.
            Origin = new Vector2(_spr.TextureRectangle.Size.X / 2, _spr.TextureRectangle.Size.Y / 2);
            _rot = rotation;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            Rotation += _rot;
        }
    }
}
