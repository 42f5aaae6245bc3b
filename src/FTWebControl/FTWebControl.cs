using System;
using System.Web.UI.WebControls;
using FT.GenericBL;

namespace FTWebControl
{
    /// <summary>
    /// A Literal that shows the text for the name in its Text.
    /// </summary>
    public class FTWebLiteral : Literal
    {
        protected override void OnPreRender(EventArgs e)
        {
            // This is set before base.OnPreRender so that the looked-up text is what renders. Text
            // then keeps that text in view state, so a postback looks it up again and keeps it
            // when it names nothing.
            Text = ResourceManager.GetCultureSpecificNames(Text);
            base.OnPreRender(e);
        }
    }

    /// <summary>
    /// A Button that shows the text for the name in its Text.
    /// </summary>
    public class FTWebButton : Button
    {
        protected override void OnPreRender(EventArgs e)
        {
            Text = ResourceManager.GetCultureSpecificNames(Text);
            base.OnPreRender(e);
        }
    }

    /// <summary>
    /// A RequiredFieldValidator that shows the text for the name in its ErrorMessage.
    /// </summary>
    public class FTWebRequiredFieldValidator : RequiredFieldValidator
    {
        protected override void OnPreRender(EventArgs e)
        {
            // A name with no text shows as the message itself.
            ErrorMessage = ResourceManager.GetCultureSpecificNames(ErrorMessage);
            base.OnPreRender(e);
        }
    }

    /// <summary>
    /// A RegularExpressionValidator that shows the text for the name in its ErrorMessage.
    /// </summary>
    public class FTWebRegularExpressionValidator : RegularExpressionValidator
    {
        protected override void OnPreRender(EventArgs e)
        {
            ErrorMessage = ResourceManager.GetCultureSpecificNames(ErrorMessage);
            base.OnPreRender(e);
        }
    }
}
