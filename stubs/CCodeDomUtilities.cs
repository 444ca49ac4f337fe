// Stand-in for the C code model utilities and extensions of the builder's code generation base
// library: shorthands that build expressions and statements of the C code model.
namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom
{
    using System.Linq;
    using torneTec.Common.CCodeDom;
    using torneTec.Common.CCodeDom.CCodeMembers;

    public static class CCodeDomExtensions
    {
        /// <summary>
        /// Turns a name or number into an expression written as it is.
        /// </summary>
        public static ICCodeExpression ToCodeExpression(this object value)
        {
            return new CCodePrimitiveExpression(value);
        }

        public static ICCodeExpression ToCodeExpression(this object value, string comment)
        {
            return new CCodePrimitiveExpression(value, comment);
        }

        /// <summary>
        /// Turns a name or number into an expression cast to a type, such as <c>(TickType)0</c>.
        /// </summary>
        public static ICCodeExpression ToCodeExpression(this object value, CCodeTypeReference type)
        {
            return new CCodePrimitiveExpression(value, type);
        }

        public static ICCodeExpression ToCodeExpression(this object value, CCodeTypeReference type, string comment)
        {
            return new CCodePrimitiveExpression(value, type, comment);
        }

        /// <summary>
        /// Turns a text into a C string literal.
        /// </summary>
        public static ICCodeExpression ToCharPointer(this string text)
        {
            return new CCodePrimitiveExpression("\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
        }

        public static CCodeBinaryOperatorExpression GreaterThan(this ICCodeExpression left, object right)
        {
            return new CCodeBinaryOperatorExpression(left, CCodeBinaryOperatorType.GreaterThan, right);
        }

        public static CCodeAssignStatement Assign(this ICCodeExpression left, object right)
        {
            return new CCodeAssignStatement(left, CCodeAssignOperatorType.Assign, right);
        }

        public static CCodePostfixStatement Increment(ICCodeExpression expression)
        {
            return new CCodePostfixStatement(expression, CCodePostfixOperatorType.Increment);
        }

        /// <summary>
        /// Creates a call; an argument that is no expression is written as it is.
        /// </summary>
        public static CCodeFunctionInvokeExpression CreateFunctionCall(string functionName, params object[] arguments)
        {
            var call = new CCodeFunctionInvokeExpression(functionName);
            arguments.ToList().ForEach(call.Parameters.Add);
            return call;
        }

        /// <summary>
        /// Surrounds a statement with <c>#ifdef symbol</c> and <c>#endif</c>.
        /// </summary>
        public static void SurroundWithIfDefStatement(this CCodeStatement statement, object symbol)
        {
            statement.Surround(CCodePreprocessorDirectiveStatement.DirectiveLine(CCodePreprocessorDirective.IfDef, CCodeExpression.From(symbol)));
        }

        /// <summary>
        /// Surrounds a statement with <c>#if condition</c> and <c>#endif</c>.
        /// </summary>
        public static void SurroundWithIfStatement(this CCodeStatement statement, ICCodeExpression condition)
        {
            statement.Surround(CCodePreprocessorDirectiveStatement.DirectiveLine(CCodePreprocessorDirective.If, condition));
        }
    }

    public static class CCodeDomUtilities
    {
        /// <summary>
        /// Gets the opening of an <c>extern "C"</c> block for C++ compilers.
        /// </summary>
        public static CCodeStatement ExternCStartExpression
        {
            get { return new CCodeSnippetStatement("#ifdef __cplusplus", "extern \"C\" {", "#endif"); }
        }

        /// <summary>
        /// Gets the closing of an <c>extern "C"</c> block for C++ compilers.
        /// </summary>
        public static CCodeStatement ExternCStopExpression
        {
            get { return new CCodeSnippetStatement("#ifdef __cplusplus", "}", "#endif"); }
        }

        /// <summary>
        /// Creates a call that writes a message to the OS simulator's log file.
        /// </summary>
        public static CCodeFunctionInvokeStatement CreateOsimLogFileMessageStatement(int level, int subsystem, ICCodeExpression message)
        {
            return new CCodeFunctionInvokeStatement(CCodeDomExtensions.CreateFunctionCall("Osim_LogFileMessage", level, subsystem, message));
        }
    }
}
