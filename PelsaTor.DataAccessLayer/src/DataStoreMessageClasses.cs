namespace PelsaTor.DataAccessLayer
{
}
