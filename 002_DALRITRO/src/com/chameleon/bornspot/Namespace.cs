// Imported by PaintManagerModule; it holds no types.
namespace com.chameleon.bornspot
{
}
