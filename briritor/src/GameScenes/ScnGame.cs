/*
 * A scene that hosts the player object and a GUI window as game components and shows an FPS/UPS
 * readout. Update and Render call the base implementation first and then refresh or draw the
 * readout, so the text is drawn over the components. Key presses go to the base handler and then
 * adjust the handler's GameSpeed and MaxSkippedFrames.
 */
using Smart2DGameFramework.ScenesAndObjects;
using System;
using System.Text;
using System.Windows.Forms;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Window;
using Smart2DGameFramework;
using Smart2DGameFramework.Network;
using System.Drawing.Imaging;
using briritor.GameObjects;

namespace briritor.GameScenes
{
    public class ScnGame : GameScene
    {
        Text _fpstps;
        
        ObjPlayer p;

        public ScnGame(GameHandler game) : base(game)
        {
            p = new ObjPlayer(Game);

            AddGameComponent(p);

            _fpstps = new Text("FPS: -1 UPS: -1",new Font());

            Okno o = new Okno(Game);
            o.Position = new Vector2(20f, 20f);
            o.Width = 300;
            o.Height = 400;
            AddGameComponent(o);
        }

        private void c_OnDisconnected(object sender, EventArgs e)
        {
            MessageBox.Show("cdc");
        }

        private void c_OnConnected(object sender, EventArgs e)
        {
            MessageBox.Show("pola");
        }

        private void s_OnMessageReceived(object sender, TcpMessageEventArgs e)
        {
            MessageBox.Show(Encoding.Unicode.GetString(e.Data));
        }

        private void s_OnClientConnected(object sender, TcpClientEventArgs e)
        {
            MessageBox.Show("cnc");
        }

        private void he(object sender, EventArgs e)
        {
            MessageBox.Show("Test");
        }

        public override void Update()
        {
            base.Update();
            // The readout text is rebuilt each update from Game.Fps and Game.Ups, replacing the
            // "-1" placeholders.
            _fpstps.DisplayedString = "FPS: " + Game.Fps + " UPS: " + Game.Ups;
        }

        public override void Render()
        {
            // The text is drawn after base.Render, so it sits on top of everything else in the
            // scene.
            base.Render();
            _fpstps.Render(Game);
            
        }

        public override void KeyPressed(object sender, Smart2DGameFramework.Window.KeyEventArgs e)
        {
            base.KeyPressed(sender, e);
            // Nothing here bounds these values. Starting from Program's 60, six presses of q bring
            // GameSpeed to 0, and repeated f presses take MaxSkippedFrames below zero.
            if (e.Code == KeyCode.q)
                Game.GameSpeed -= 10;
            else if (e.Code == KeyCode.e)
                Game.GameSpeed += 10;
            if (e.Code == KeyCode.f)
                Game.MaxSkippedFrames -= 1;
            else if (e.Code == KeyCode.g)
                Game.MaxSkippedFrames += 1;
        }
    }
}
