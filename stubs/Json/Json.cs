// Stand-in for a Json library: src/CreditManager.cs imports its namespace and calls nothing in it.
namespace Json
{
}
