/*
 * Declares three notification delegate types; two take nothing and one takes a Person.
 */
namespace Peekaboo
{
    public delegate void FilterChangedCallbackType();
    public delegate void FirstPersonCallbackType();
    public delegate void PersonChangedCallbackType(Person person);
}   // Peekaboo
