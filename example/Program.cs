using System;

/// <summary>
/// The start: builds the scene, opens the main menu, then runs one typed command a line (see README.md).
/// </summary>
public static class Program
{
    public static void Main()
    {
        SceneBuilder.Build();
        Host.PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Host.Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Bad command: " + e.Message);
            }
        }
    }
}
