namespace WebCamDriver.Properties
{
}
