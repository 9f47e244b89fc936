/*
 * Declares an internal class that has only an empty parameterless constructor.
 */
namespace ESMon
{
    internal class Class1
    {
        public Class1()
        {
        }

    }
}
