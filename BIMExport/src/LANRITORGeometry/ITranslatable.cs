/*
 * Declares a generic contract that returns a translated instance of T.
 */
namespace BIMExport.LANRITORGeometry
{
    internal interface ITranslatable<T>
    {
        T getTranslated();
    }

}
