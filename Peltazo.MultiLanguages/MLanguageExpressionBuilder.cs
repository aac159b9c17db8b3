/*
 * Turns page markup expressions with this prefix into compiled code that calls ImplementMLanguage
 * on the page, cast to MLanguagePage. The call receives the control type, control ID, expression
 * text and bound property name, and the returned string is cast to the bound property's type.
 * Evaluation without compilation is switched off.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Configuration;
using System.CodeDom;

namespace Peltazo.MultiLanguages
{
    /// <summary>
    /// 描述：多语言表达式生成器
    /// 日期：2013-01-05
    /// </summary>
    [ExpressionPrefix("MLanguageExpressionBuilder")]
    public class MLanguageExpressionBuilder : System.Web.Compilation.ExpressionBuilder
    {
        public override CodeExpression GetCodeExpression(System.Web.UI.BoundPropertyEntry entry, object parsedData, ExpressionBuilderContext context)
        {
            try
            {
                Type declType = entry.DeclaringType;

                string controlId = entry.ControlID;

                // A missing control ID becomes an empty string, so the generated call always
                // receives a string literal.
                if (string.IsNullOrEmpty(controlId))
                {
                    controlId = "";
                }

                // The descriptor supplies the target property's type for the cast wrapped around
                // the generated call.
                PropertyDescriptor desc = TypeDescriptor.GetProperties(declType)[entry.PropertyInfo.Name];

                CodeExpression[] arguments = new CodeExpression[]{ 
                    new CodeTypeOfExpression(declType),
                    new CodePrimitiveExpression(controlId),
                    new CodePrimitiveExpression(entry.Expression),
                    new CodePrimitiveExpression(entry.Name)
                };

                CodeCastExpression page = new CodeCastExpression(typeof(MLanguagePage), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "Page"));

                return new CodeCastExpression(desc.PropertyType, new CodeMethodInvokeExpression(page, "ImplementMLanguage", arguments));

            }
            catch (Exception)
            {
                // If building the call fails for any reason, the raw expression text is compiled
                // in as a literal, so the control shows the key itself.
                return new CodePrimitiveExpression(entry.Expression);
            }


        }
        public override bool SupportsEvaluate
        {
            get
            {
                // Returning false means no-compile pages cannot use this builder.
                return false;
            }
        }

    }

}
