/*
 * A component wrapping a loaded Model; the path constructors load it through the game's content
 * manager or a given one, then pass it to the Model constructor.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Components
{
    public class BaseModel : Component
    {
        public Model Model;

        public BaseModel(string path)
            : this(path, Game1.Instance.Content)
        { }

        public BaseModel(String path, ContentManager content)
            : this(content.Load<Model>(path))
        {
        }

        public BaseModel(Model model)
        {

            Debug.Assert(model != null, "Model cannot be null. Please validate your path.");

            Model = model;
        }

        public override void Dispose()
        {
            // Only this reference is dropped; the ContentManager that loaded the model still owns
            // it.
            Model = null;
            base.Dispose();
        }
    }
}
