// A namespace that a file imports without using a type from it.
namespace Rendalor.SELNOVAN.CombiTest.Common
{
}
