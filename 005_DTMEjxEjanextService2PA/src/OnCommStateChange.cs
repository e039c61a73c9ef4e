/*
 * Defines a handler signature taking a sender object and a BelneDor.AsyncStatusEventArgs argument.
 */
namespace DTMEjxEjanextService2PA
{
    public delegate void OnCommStateChange(object sender, BelneDor.AsyncStatusEventArgs msg);
}
