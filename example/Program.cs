using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace CardExample
{
    /// <summary>
    /// Does the front end's part: one Card.Card for the whole run; each line of standard input is
    /// a method's name and its argument words, and the method's result is printed.
    /// </summary>
    class Program
    {
        static void Main()
        {
            Card.Card card = new Card.Card();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;

                MethodInfo method = typeof(Card.Card).GetMethod(words[0]);
                if (method == null || method.ReturnType != typeof(Task<object>))
                {
                    Console.WriteLine("no such method: " + words[0]);
                    continue;
                }

                // A string argument is the rest of the line; an object argument is the words as
                // an object[], as a JS array arrives.
                object[] args = new object[0];
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1)
                {
                    string[] rest = words.Skip(1).ToArray();
                    if (parameters[0].ParameterType == typeof(string))
                        args = new object[] { string.Join(" ", rest) };
                    else
                        args = new object[] { rest.Cast<object>().ToArray() };
                }

                try
                {
                    Task<object> task = (Task<object>)method.Invoke(card, args);
                    Console.WriteLine(task.Result);
                }
                catch (Exception e)
                {
                    // The front end gets a failed call's error in place of a result.
                    Console.WriteLine("error: " + e.GetBaseException().Message);
                }
            }
        }
    }
}
