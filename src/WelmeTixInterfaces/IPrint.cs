using System.Collections.Generic;
using System.IO;

namespace WelmeTixInterfaces
{
	/// <summary>Turns a list of records into a PDF of one form copy.</summary>
	public interface IPrint
	{
		Stream PrintToPDF(List<object> forms, PrintParameters parameters);
	}

	/// <summary>Prints a list of records on one form copy.</summary>
	public interface IPhysicalPrint
	{
		void Print(List<object> forms, PrintParameters parameters);
	}
}
