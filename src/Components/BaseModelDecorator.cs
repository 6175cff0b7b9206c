/*
 * Base for components that wrap another BaseModel and share its Model instance; Dispose drops the
 * reference to the wrapped model without disposing it.
 */
using ZenreZo.Particles;

namespace ZenreZo.Components
{
    public abstract class BaseModelDecorator : BaseModel
    {
        #region Initialization

        public BaseModel BaseModel;

        protected BaseModelDecorator(BaseModel baseModel)
            : base(baseModel.Model)
        {
            BaseModel = baseModel;
        }

        #endregion

        public override void Dispose()
        {
            BaseModel = null;
            base.Dispose();
        }
    }
}
