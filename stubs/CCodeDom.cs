// Stand-in for the builder's C code model (torneTec.Common.CCodeDom): the expressions and statements
// the compile units build, each rendering real C text.
namespace torneTec.Common.CCodeDom
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using torneTec.Common.CCodeDom.CCodeMembers;

    public enum CCodeBinaryOperatorType
    {
        Add,
        GreaterThan,
        LowerThan,
        ValueEquality,
        ValueInequality,
        NotEqual,

        /// <summary>
        /// The address of an array element: <c>&amp;left[right]</c>.
        /// </summary>
        Lookup
    }

    public enum CCodeAssignOperatorType
    {
        Assign,
        AssignAdd
    }

    public enum CCodePostfixOperatorType
    {
        Increment
    }

    public enum CCodePreprocessorDirective
    {
        If,
        IfDef,
        Ifndef,
        EndIf,
        Endif = EndIf
    }

    /// <summary>
    /// A C expression.
    /// </summary>
    public interface ICCodeExpression
    {
        /// <summary>
        /// Gets or sets a comment written beside the expression.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Gets the C text of the expression, without its comment.
        /// </summary>
        string ToCode();
    }

    /// <summary>
    /// Base of the C expressions.
    /// </summary>
    public abstract class CCodeExpression : ICCodeExpression
    {
        public string Comment { get; set; }

        public abstract string ToCode();

        /// <summary>
        /// Turns a value into an expression: an expression stays as it is, any other value becomes a
        /// primitive expression written as it is.
        /// </summary>
        internal static ICCodeExpression From(object value)
        {
            return value as ICCodeExpression ?? new CCodePrimitiveExpression(value);
        }

        /// <summary>
        /// Gets the C text of an expression with its comment: before a brace group, after anything else.
        /// </summary>
        internal static string WithComment(ICCodeExpression expression)
        {
            if (string.IsNullOrEmpty(expression.Comment))
            {
                return expression.ToCode();
            }

            return expression is CCodeExpressionCollection
                ? "/* " + expression.Comment + " */ " + expression.ToCode()
                : expression.ToCode() + " /* " + expression.Comment + " */";
        }

        /// <summary>
        /// Writes a number, a name or any other value as it is, in invariant culture; a float gets a
        /// floating-point literal.
        /// </summary>
        internal static string Format(object value)
        {
            if (value is float)
            {
                var text = ((float)value).ToString("R", CultureInfo.InvariantCulture);
                return (text.Contains('.') || text.Contains('E') ? text : text + ".0") + "f";
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A C type by name.
    /// </summary>
    public class CCodeTypeReference
    {
        public CCodeTypeReference(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Base of the C statements. A statement may be surrounded by preprocessor conditions.
    /// </summary>
    public abstract class CCodeStatement
    {
        private readonly List<string> conditions = new List<string>();

        /// <summary>
        /// Gets or sets a comment written on the line before the statement.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets the C lines of the statement, with its comment and surrounding conditions.
        /// </summary>
        public IList<string> ToCodeLines()
        {
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(this.Comment) && this.ShowsComment)
            {
                lines.Add("/* " + this.Comment + " */");
            }

            lines.AddRange(this.Lines());
            foreach (var condition in this.conditions)
            {
                lines.Insert(0, condition);
                lines.Add("#endif");
            }

            return lines;
        }

        /// <summary>
        /// Surrounds the statement with a preprocessor condition line, e.g. <c>#ifdef X</c>, and <c>#endif</c>.
        /// </summary>
        internal void Surround(string conditionLine)
        {
            this.conditions.Add(conditionLine);
        }

        internal virtual bool ShowsComment
        {
            get { return true; }
        }

        internal abstract IEnumerable<string> Lines();

        internal static IEnumerable<string> Indent(IEnumerable<string> lines)
        {
            return lines.Select(line => line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal) ? line : "    " + line);
        }

        internal static IEnumerable<string> LinesOf(string text)
        {
            return text.Split('\n');
        }
    }

    /// <summary>
    /// The defines of a file.
    /// </summary>
    public interface ICCodeDefinesSection
    {
        void Add(CCodeStatement statement);
    }

    /// <summary>
    /// The function declarations of a file.
    /// </summary>
    public interface ICCodeFunctionDeclarationsSection
    {
        void Add(CCodeStatement statement);
    }

    /// <summary>
    /// A list of statements.
    /// </summary>
    public class CCodeStatementCollection : List<CCodeStatement>, ICCodeDefinesSection, ICCodeFunctionDeclarationsSection
    {
        /// <summary>
        /// Adds an if statement with the given condition and returns it.
        /// </summary>
        public CCodeIfStatement AddIfStatement(ICCodeExpression condition)
        {
            var statement = new CCodeIfStatement { Condition = condition };
            this.Add(statement);
            return statement;
        }

        /// <summary>
        /// Gets the C lines of all statements.
        /// </summary>
        public IEnumerable<string> ToCodeLines()
        {
            return this.SelectMany(statement => statement.ToCodeLines());
        }
    }
}

namespace torneTec.Common.CCodeDom.CCodeMembers
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A number or a name, written as it is; with a type, as a cast such as <c>(TickType)0</c>.
    /// </summary>
    public class CCodePrimitiveExpression : CCodeExpression
    {
        private readonly object value;
        private readonly CCodeTypeReference type;

        public CCodePrimitiveExpression(object value)
            : this(value, null, null)
        {
        }

        public CCodePrimitiveExpression(object value, string comment)
            : this(value, null, comment)
        {
        }

        public CCodePrimitiveExpression(object value, CCodeTypeReference type)
            : this(value, type, null)
        {
        }

        public CCodePrimitiveExpression(object value, CCodeTypeReference type, string comment)
        {
            this.value = value;
            this.type = type;
            this.Comment = comment;
        }

        public override string ToCode()
        {
            return (this.type == null ? string.Empty : "(" + this.type.Name + ")") + Format(this.value);
        }
    }

    /// <summary>
    /// A brace-enclosed list of expressions, as in an initializer: <c>{ a, b, { c } }</c>. A list holding
    /// comments or other lists puts each item on a line of its own.
    /// </summary>
    public class CCodeExpressionCollection : List<ICCodeExpression>, ICCodeExpression
    {
        public string Comment { get; set; }

        /// <summary>
        /// Adds an expression, or a value that is written as it is.
        /// </summary>
        public void Add(object value)
        {
            base.Add(CCodeExpression.From(value));
        }

        public string ToCode()
        {
            var items = this.Select(CCodeExpression.WithComment).ToList();
            if (!this.Any(item => item is CCodeExpressionCollection || !string.IsNullOrEmpty(item.Comment)))
            {
                return items.Count == 0 ? "{ }" : "{ " + string.Join(", ", items) + " }";
            }

            return "{\n" + string.Join(",\n", items.Select(item => "    " + item.Replace("\n", "\n    "))) + "\n}";
        }

        /// <summary>
        /// Gets the items' C text separated by commas, as in a call.
        /// </summary>
        internal string ToArgumentList()
        {
            return string.Join(", ", this.Select(item => item.ToCode()));
        }
    }

    /// <summary>
    /// A variable by name.
    /// </summary>
    public class CCodeVariableReferenceExpression : CCodeExpression
    {
        private readonly string name;

        public CCodeVariableReferenceExpression(string name)
        {
            this.name = name;
        }

        public CCodeVariableReferenceExpression(CCodeVariableDeclarationStatement declaration)
            : this(declaration.Name)
        {
        }

        public CCodeVariableReferenceExpression(CCodeVariableDefinitionStatement definition)
            : this(definition.Declaration.Name)
        {
        }

        public override string ToCode()
        {
            return this.name;
        }
    }

    public class CCodeBinaryOperatorExpression : CCodeExpression
    {
        private static readonly Dictionary<CCodeBinaryOperatorType, string> Operators = new Dictionary<CCodeBinaryOperatorType, string>
        {
            { CCodeBinaryOperatorType.Add, "+" },
            { CCodeBinaryOperatorType.GreaterThan, ">" },
            { CCodeBinaryOperatorType.LowerThan, "<" },
            { CCodeBinaryOperatorType.ValueEquality, "==" },
            { CCodeBinaryOperatorType.ValueInequality, "!=" },
            { CCodeBinaryOperatorType.NotEqual, "!=" }
        };

        private readonly ICCodeExpression left;
        private readonly CCodeBinaryOperatorType operatorType;
        private readonly ICCodeExpression right;

        /// <summary>
        /// Creates the expression; an operand that is no expression is written as it is.
        /// </summary>
        public CCodeBinaryOperatorExpression(object left, CCodeBinaryOperatorType operatorType, object right)
        {
            this.left = From(left);
            this.operatorType = operatorType;
            this.right = From(right);
        }

        public override string ToCode()
        {
            if (this.operatorType == CCodeBinaryOperatorType.Lookup)
            {
                return "&" + this.left.ToCode() + "[" + this.right.ToCode() + "]";
            }

            return this.left.ToCode() + " " + Operators[this.operatorType] + " " + this.right.ToCode();
        }
    }

    public class CCodeCastExpression : CCodeExpression
    {
        private readonly CCodeTypeReference type;
        private readonly ICCodeExpression expression;

        public CCodeCastExpression(CCodeTypeReference type, ICCodeExpression expression)
        {
            this.type = type;
            this.expression = expression;
        }

        public override string ToCode()
        {
            return "(" + this.type.Name + ")" + this.expression.ToCode();
        }
    }

    /// <summary>
    /// A member of a structure: <c>expression.member</c>.
    /// </summary>
    public class CCodeStructMemberSelectionExpression : CCodeExpression
    {
        private readonly ICCodeExpression expression;
        private readonly string member;

        public CCodeStructMemberSelectionExpression(ICCodeExpression expression, string member)
        {
            this.expression = expression;
            this.member = member;
        }

        public override string ToCode()
        {
            return this.expression.ToCode() + "." + this.member;
        }
    }

    public class CCodeArrayIndexerExpression : CCodeExpression
    {
        private readonly ICCodeExpression array;
        private readonly ICCodeExpression index;

        public CCodeArrayIndexerExpression(ICCodeExpression array, ICCodeExpression index)
        {
            this.array = array;
            this.index = index;
        }

        public override string ToCode()
        {
            return this.array.ToCode() + "[" + this.index.ToCode() + "]";
        }
    }

    public class CCodeFunctionInvokeExpression : CCodeExpression
    {
        private readonly string functionName;

        public CCodeFunctionInvokeExpression(string functionName)
        {
            this.functionName = functionName;
            this.Parameters = new CCodeExpressionCollection();
        }

        /// <summary>
        /// Gets the arguments; a value that is no expression is written as it is.
        /// </summary>
        public CCodeExpressionCollection Parameters { get; private set; }

        public override string ToCode()
        {
            return this.functionName + "(" + this.Parameters.ToArgumentList() + ")";
        }
    }

    public class CCodeEmptyStatement : CCodeStatement
    {
        internal override IEnumerable<string> Lines()
        {
            yield return string.Empty;
        }
    }

    public class CCodeCommentStatement : CCodeStatement
    {
        private readonly string text;

        public CCodeCommentStatement(string text)
        {
            this.text = text;
        }

        internal override IEnumerable<string> Lines()
        {
            yield return "/* " + this.text + " */";
        }
    }

    public class CCodeIncludeStatement : CCodeStatement
    {
        private readonly string file;

        public CCodeIncludeStatement(string file)
        {
            this.file = file;
        }

        internal override IEnumerable<string> Lines()
        {
            yield return "#include \"" + this.file + "\"";
        }
    }

    /// <summary>
    /// A preprocessor directive such as <c>#ifdef X</c> or <c>#endif</c>.
    /// </summary>
    public class CCodePreprocessorDirectiveStatement : CCodeStatement
    {
        private readonly CCodePreprocessorDirective directive;
        private readonly ICCodeExpression condition;

        public CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective directive)
            : this(directive, null)
        {
        }

        public CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective directive, ICCodeExpression condition)
        {
            this.directive = directive;
            this.condition = condition;
        }

        internal override IEnumerable<string> Lines()
        {
            yield return DirectiveLine(this.directive, this.condition);
        }

        internal static string DirectiveLine(CCodePreprocessorDirective directive, ICCodeExpression condition)
        {
            var keyword = directive == CCodePreprocessorDirective.If ? "#if"
                : directive == CCodePreprocessorDirective.IfDef ? "#ifdef"
                : directive == CCodePreprocessorDirective.Ifndef ? "#ifndef"
                : "#endif";
            return condition == null ? keyword : keyword + " " + CCodeExpression.WithComment(condition);
        }
    }

    /// <summary>
    /// A define; a value that spans lines is continued with backslashes.
    /// </summary>
    public class CCodeDefineStatement : CCodeStatement
    {
        public CCodeDefineStatement(string name)
            : this(name, null, null)
        {
        }

        public CCodeDefineStatement(string name, ICCodeExpression expression)
            : this(name, expression, null)
        {
        }

        private readonly string name;

        public CCodeDefineStatement(string name, ICCodeExpression expression, string comment)
        {
            this.name = name;
            this.Expression = expression;
            this.Comment = comment;
            this.PreStatements = new CCodeStatementCollection();
        }

        public ICCodeExpression Expression { get; set; }

        /// <summary>
        /// Gets the statements written before the define.
        /// </summary>
        public CCodeStatementCollection PreStatements { get; private set; }

        internal override IEnumerable<string> Lines()
        {
            var define = "#define " + this.name;
            var value = this.Expression == null ? new string[0] : LinesOf(CCodeExpression.WithComment(this.Expression)).ToArray();
            var lines = this.PreStatements.ToCodeLines().ToList();
            if (value.Length == 1)
            {
                lines.Add(define + " " + value[0]);
            }
            else
            {
                lines.Add(value.Length == 0 ? define : define + " \\");
                lines.AddRange(value.Select((line, index) => index < value.Length - 1 ? line + " \\" : line));
            }

            return lines;
        }
    }

    /// <summary>
    /// A block of defines with the statements before and after it.
    /// </summary>
    public class CCodeMultiDefineStatement : CCodeStatement
    {
        public CCodeMultiDefineStatement()
        {
            this.Defines = new List<CCodeDefineStatement>();
            this.PreStatements = new CCodeStatementCollection();
            this.PostStatements = new CCodeStatementCollection();
        }

        public IList<CCodeDefineStatement> Defines { get; private set; }

        public CCodeStatementCollection PreStatements { get; private set; }

        public CCodeStatementCollection PostStatements { get; private set; }

        internal override IEnumerable<string> Lines()
        {
            return this.PreStatements.ToCodeLines()
                .Concat(this.Defines.SelectMany(define => define.ToCodeLines()))
                .Concat(this.PostStatements.ToCodeLines());
        }
    }

    /// <summary>
    /// A variable declaration such as <c>TickType name[3]</c>; as a statement it ends with a semicolon.
    /// </summary>
    public class CCodeVariableDeclarationStatement : CCodeStatement
    {
        private readonly CCodeTypeReference type;

        public CCodeVariableDeclarationStatement(CCodeTypeReference type, string name)
        {
            this.type = type;
            this.Name = name;
            this.ArraySizes = new CCodeExpressionCollection();
        }

        public string Name { get; private set; }

        /// <summary>
        /// Gets the array sizes; a value that is no expression is written as it is.
        /// </summary>
        public CCodeExpressionCollection ArraySizes { get; private set; }

        internal string ToCode()
        {
            return this.type.Name + " " + this.Name + string.Concat(this.ArraySizes.Select(size => "[" + size.ToCode() + "]"));
        }

        internal override IEnumerable<string> Lines()
        {
            yield return this.ToCode() + ";";
        }
    }

    /// <summary>
    /// A variable definition with an optional initializer.
    /// </summary>
    public class CCodeVariableDefinitionStatement : CCodeStatement
    {
        public CCodeVariableDefinitionStatement(CCodeTypeReference type, string name)
            : this(new CCodeVariableDeclarationStatement(type, name))
        {
        }

        public CCodeVariableDefinitionStatement(CCodeTypeReference type, string name, ICCodeExpression initExpression)
            : this(new CCodeVariableDeclarationStatement(type, name))
        {
            this.InitExpression = initExpression;
        }

        public CCodeVariableDefinitionStatement(CCodeVariableDeclarationStatement declaration)
        {
            this.Declaration = declaration;
        }

        public CCodeVariableDeclarationStatement Declaration { get; private set; }

        public ICCodeExpression InitExpression { get; set; }

        internal override IEnumerable<string> Lines()
        {
            return LinesOf(this.Declaration.ToCode() + (this.InitExpression == null ? string.Empty : " = " + CCodeExpression.WithComment(this.InitExpression)) + ";");
        }
    }

    /// <summary>
    /// A function declaration: <c>void name(void);</c>.
    /// </summary>
    public class CCodeFunctionDeclarationStatement : CCodeStatement
    {
        private readonly string name;

        public CCodeFunctionDeclarationStatement(string name)
        {
            this.name = name;
            this.EnableFunctionHeaderComment = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the comment is written before the declaration.
        /// </summary>
        public bool EnableFunctionHeaderComment { get; set; }

        internal override bool ShowsComment
        {
            get { return this.EnableFunctionHeaderComment; }
        }

        internal override IEnumerable<string> Lines()
        {
            yield return "void " + this.name + "(void);";
        }
    }

    /// <summary>
    /// A function definition with its parameters, local definitions and statements.
    /// </summary>
    public class CCodeFunctionDefinitionStatement : CCodeStatement
    {
        private readonly string name;

        public CCodeFunctionDefinitionStatement(string name)
        {
            this.name = name;
            this.Parameters = new List<CCodeVariableDeclarationStatement>();
            this.Definitions = new List<CCodeVariableDefinitionStatement>();
            this.Statements = new CCodeStatementCollection();
        }

        public IList<CCodeVariableDeclarationStatement> Parameters { get; private set; }

        public IList<CCodeVariableDefinitionStatement> Definitions { get; private set; }

        public CCodeStatementCollection Statements { get; private set; }

        public void AddEmptyStatement()
        {
            this.Statements.Add(new CCodeEmptyStatement());
        }

        internal override IEnumerable<string> Lines()
        {
            var parameters = this.Parameters.Count == 0 ? "void" : string.Join(", ", this.Parameters.Select(parameter => parameter.ToCode()));
            return new[] { "void " + this.name + "(" + parameters + ")", "{" }
                .Concat(Indent(this.Definitions.SelectMany(definition => definition.ToCodeLines())))
                .Concat(Indent(this.Statements.ToCodeLines()))
                .Concat(new[] { "}" });
        }
    }

    public class CCodeIfStatement : CCodeStatement
    {
        public CCodeIfStatement()
        {
            this.TrueStatements = new CCodeStatementCollection();
            this.FalseStatements = new CCodeStatementCollection();
        }

        public ICCodeExpression Condition { get; set; }

        public CCodeStatementCollection TrueStatements { get; private set; }

        public CCodeStatementCollection FalseStatements { get; private set; }

        internal override IEnumerable<string> Lines()
        {
            var lines = new List<string> { "if (" + this.Condition.ToCode() + ")", "{" };
            lines.AddRange(Indent(this.TrueStatements.ToCodeLines()));
            lines.Add("}");
            if (this.FalseStatements.Count > 0)
            {
                lines.AddRange(new[] { "else", "{" });
                lines.AddRange(Indent(this.FalseStatements.ToCodeLines()));
                lines.Add("}");
            }

            return lines;
        }
    }

    public class CCodeWhileStatement : CCodeStatement
    {
        public CCodeWhileStatement()
        {
            this.Statements = new CCodeStatementCollection();
        }

        public ICCodeExpression Condition { get; set; }

        public CCodeStatementCollection Statements { get; private set; }

        internal override IEnumerable<string> Lines()
        {
            return new[] { "while (" + this.Condition.ToCode() + ")", "{" }
                .Concat(Indent(this.Statements.ToCodeLines()))
                .Concat(new[] { "}" });
        }
    }

    public class CCodeAssignStatement : CCodeStatement
    {
        private readonly ICCodeExpression left;
        private readonly CCodeAssignOperatorType operatorType;
        private readonly ICCodeExpression right;

        /// <summary>
        /// Creates the assignment; a right side that is no expression is written as it is.
        /// </summary>
        public CCodeAssignStatement(ICCodeExpression left, CCodeAssignOperatorType operatorType, object right)
        {
            this.left = left;
            this.operatorType = operatorType;
            this.right = CCodeExpression.From(right);
        }

        internal override IEnumerable<string> Lines()
        {
            yield return this.left.ToCode() + (this.operatorType == CCodeAssignOperatorType.AssignAdd ? " += " : " = ") + this.right.ToCode() + ";";
        }
    }

    public class CCodePostfixStatement : CCodeStatement
    {
        private readonly ICCodeExpression expression;

        public CCodePostfixStatement(ICCodeExpression expression, CCodePostfixOperatorType operatorType)
        {
            this.expression = expression;
        }

        internal override IEnumerable<string> Lines()
        {
            yield return this.expression.ToCode() + "++;";
        }
    }

    /// <summary>
    /// A function call as a statement; the call's comment is written on the line before.
    /// </summary>
    public class CCodeFunctionInvokeStatement : CCodeStatement
    {
        private readonly CCodeFunctionInvokeExpression call;

        public CCodeFunctionInvokeStatement(string functionName)
            : this(new CCodeFunctionInvokeExpression(functionName))
        {
        }

        public CCodeFunctionInvokeStatement(CCodeFunctionInvokeExpression call)
        {
            this.call = call;
            this.Comment = call.Comment;
        }

        public CCodeExpressionCollection Parameters
        {
            get { return this.call.Parameters; }
        }

        internal override IEnumerable<string> Lines()
        {
            yield return this.call.ToCode() + ";";
        }
    }

    public class CCodeFunctionReturnStatement : CCodeStatement
    {
        internal override IEnumerable<string> Lines()
        {
            yield return "return;";
        }
    }

    /// <summary>
    /// Lines of C written as they are.
    /// </summary>
    internal class CCodeSnippetStatement : CCodeStatement
    {
        private readonly string[] lines;

        public CCodeSnippetStatement(params string[] lines)
        {
            this.lines = lines;
        }

        internal override IEnumerable<string> Lines()
        {
            return this.lines;
        }
    }
}
