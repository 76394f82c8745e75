/*
 * Keeps a list of game screens and drives them by state. Draw draws inactive screens first and
 * active ones after, so active screens end up on top; hidden screens are neither drawn nor
 * updated. Update runs only active screens and skips the one activated since the last Update.
 * Screens are found by ID, and an unknown ID makes GetScreen return null, so the Load and Set
 * methods then throw NullReferenceException.
 */
using System.Collections.Generic;
using GameEngine.ScreenSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.ScreenSystem
{
	public class ScreenController
	{
		private List<GameScreen> allScreens;
		private List<GameScreen> activeScreens;
		private List<GameScreen> inactiveScreens;

		/// <summary>
		/// Holds only one ID: if two screens are activated before an Update, only the last one is
		/// skipped.
		/// </summary>
		private string justActivated = "";

		public ScreenController()
		{
			allScreens = new List<GameScreen>();
			activeScreens = new List<GameScreen>();
			inactiveScreens = new List<GameScreen>();
		}

		public void LoadScreen(string id, GraphicsDeviceManager graphics)
		{
			GetScreen(id).LoadContent(graphics);
		}

		public void LoadAllScreens(GraphicsDeviceManager graphics)
		{
			for (int i = 0; i < allScreens.Count; i++)
			{
				allScreens[i].LoadContent(graphics);
			}
		}

		public void UnloadAllScreens()
		{
			for (int i = 0; i < allScreens.Count; i++)
			{
				allScreens[i].UnloadContent();
			}
		}


		public void Draw(GameTime gameTime, GraphicsDevice graphics, SpriteBatch spriteBatch, SpriteFont spriteFont)
		{
			// The lists are rebuilt on every Draw, so a state change shows in the next frame's
			// drawing.
			activeScreens.Clear();
			inactiveScreens.Clear();

			for (int i = 0; i < allScreens.Count; i++)
			{
				if (allScreens[i].State == GameScreenState.Inactive)
					inactiveScreens.Add(allScreens[i]);
				if (allScreens[i].State == GameScreenState.Active)
					activeScreens.Add(allScreens[i]);
			}

			for (int i = 0; i < inactiveScreens.Count; i++)
			{
				inactiveScreens[i].Draw(gameTime, graphics, spriteBatch, spriteFont);
			}

			for (int i = 0; i < activeScreens.Count; i++)
			{
				activeScreens[i].Draw(gameTime, graphics, spriteBatch, spriteFont);
			}


		}

		public void Update(GameTime gameTime)
		{
			for (int i = 0; i < allScreens.Count; i++)
			{
				if (allScreens[i].State == GameScreenState.Active && allScreens[i].ID != justActivated)
				{
					allScreens[i].Update(gameTime);
				}
			}
			// Cleared after one Update, so a newly activated screen is skipped for exactly one
			// update.
			justActivated = "";
		}



		/// <summary>
		/// The setter replaces the whole list and loads no content for the new screens.
		/// </summary>
		public List<GameScreen> Screens
		{
			get { return allScreens; }
			set { allScreens = value; }
		}

		public GameScreen GetScreen(string id)
		{
			for (int i = 0; i < allScreens.Count; i++)
			{

				// With duplicate IDs, the first match in list order is returned.
				if (allScreens[i].ID == id)
				{
					return allScreens[i];
				}
			}

			return null;
		}

		public void SetActiveScreen(string id)
		{
			GetScreen(id).State = GameScreenState.Active;
			justActivated = id;
		}

		public void SetInactiveScreen(string id)
		{
			GetScreen(id).State = GameScreenState.Inactive;
		}

		public void SetHiddenScreen(string id)
		{
			GetScreen(id).State = GameScreenState.Hidden;
		}




	}
}
