// Imported by InputData; it holds no types.
namespace UT_Basic.Collections
{
}
