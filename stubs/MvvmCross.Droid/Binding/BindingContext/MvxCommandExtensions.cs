// Stand-in for a command helper the app's Android views use with only MvvmCross.Binding.BindingContext in
// scope (written from this app's calls): ICommand.Execute() runs the command with no parameter.
using System.Windows.Input;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxCommandExtensions
    {
        public static void Execute(this ICommand command)
        {
            command.Execute(null);
        }
    }
}
