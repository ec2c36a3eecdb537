namespace a
{
	internal class k
	{
	}
}
