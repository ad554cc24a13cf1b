using Xunit;

public class JobTests : Play
{
	[Fact]
	public void MastersLetter()
	{
		Assert.Contains("Drogi uczniu", play("click Letter"));
		Assert.Contains("Quirelis Amana (QA)", play("press Następny"));
	}
}
