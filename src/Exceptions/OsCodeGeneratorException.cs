using System;

using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Exception;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Exceptions
{
	/// <summary>
	/// Represents a base exception for code generator errors that occure during
	/// code generation. Will be thrown by the template loader of the generator
	/// whenever a template file cannot be located or loaded and by the generator
	/// when a prerequisite is not met.
	/// </summary>
	public class OsCodeGeneratorException : CodeGeneratorException
	{
		#region Constructor

		/// <summary>
		/// Creates an instance of an OS Code Generator exception.
		/// </summary>
		/// <param name="message">
		/// The message of the exception.
		/// </param>
		public OsCodeGeneratorException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates an instance of an OS Code Generator exception that contains
		/// an inner exception.
		/// </summary>
		/// <param name="message">
		/// The message of the exception.
		/// </param>
		/// <param name="innerException">
		/// An inner exception that has been caught before.
		/// </param>
		public OsCodeGeneratorException(String message, System.Exception innerException)
			: base(message, innerException)
		{
		}
		
		#endregion
	}
}
