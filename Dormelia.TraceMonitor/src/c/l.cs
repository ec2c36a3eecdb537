namespace c
{
	internal class l
	{
	}
}
