/*
 * Event delegate for data exchange notifications, carrying DataExchangeEventArgs.
 */
namespace PelsaTor.Presentation
{
    public delegate void DataExchangeEventHandler(object sender, DataExchangeEventArgs e);
}
