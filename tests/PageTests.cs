using Xunit;

// The page over HTTP: opening it signed in and out, the picker's client callback, a posted date.
// Sample data: the two latest expiries are day 8 and day 22 of this month; the edit format is dd-MM-yyyy.
public class PageTests
{
    static string Day(int day) => new DateTime(DateTime.Today.Year, DateTime.Today.Month, day).ToString("dd-MM-yyyy");

    [Fact]
    public async Task Signed_in_the_page_opens_with_the_period_after_the_second_latest_expiry()
    {
        var form = await WebForm.Open(Env.Page);
        Assert.Equal(Day(9), form.Fields["dtfrom"]);
        Assert.Equal(Day(22), form.Fields["dtto"]);
        Assert.Equal("1", form.Fields["ddldate"]);
        Assert.DoesNotContain("SignOff();", form.Html);
    }

    [Fact]
    public async Task Signed_out_the_page_calls_SignOff()
    {
        var form = await WebForm.Open(Env.Site + "/signedout/Reports/PortfolioPerformanceFO_Beta.aspx");
        Assert.Contains("SignOff();", form.Html);
    }

    [Theory]
    [InlineData("Clients~CL001-A;Smith,CL002;Rao", "Clients~'CL001','CL002'")]
    [InlineData("Branch~1;Head Office,2;City Branch", "Branch~1,2")]
    public async Task Picked_items_come_back_as_the_id_list_for_the_hidden_field(string picked, string ids)
    {
        var form = await WebForm.Open(Env.Page);
        Assert.EndsWith(ids, await form.Callback("__Page", picked));
    }

    [Fact]
    public async Task A_posted_date_comes_back_as_the_same_date()
    {
        var form = await WebForm.Open(Env.Page);
        form.Set("dtfrom", Day(5));
        await form.Post("btnhide");
        Assert.Equal(Day(5), form.Fields["dtfrom"]);
        Assert.Equal(Day(22), form.Fields["dtto"]);
    }
}
