/*
 * Declares a callback type that takes one string result and returns nothing.
 */
using Xamarin.Forms;

namespace DemoProject.Pages
{
    public delegate void MyFunction(string sResult);
}
