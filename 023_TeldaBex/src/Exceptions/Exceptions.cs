namespace TeldaBex.Exceptions
{
    // DriverHub imports this namespace; the driver's errors are TeldaBexException.
}
