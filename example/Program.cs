using System;

class Program
{
	static void Main(string[] args)
	{
		Console.WriteLine("usage: dotnet run --project example -- <PopupName>");
	}
}
