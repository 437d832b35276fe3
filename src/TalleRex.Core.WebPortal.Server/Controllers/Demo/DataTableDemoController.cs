/*
 * Serves a demo data table from a fixed list of 57 employee records held as a JSON string, which
 * is parsed and multiplied into many copies on every call. GetPeopleAll and GetPerson both start
 * from GetPeople, which rebuilds the list from the string each time, so no list is kept between
 * requests. GetPeopleAll then narrows the list with ApplyByTypeFilter. The three icon actions take
 * a posted Person, parse its Id as an integer, await a call through the base class's proxies and
 * echo part of the record back. Every action is a POST, requires an authenticated user and is
 * routed by action name under api/Demo/DataTableDemo.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Demo;
using TalleRex.Core.WebPortal.Dto.Demo;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Controllers.Demo;

/// <summary>
/// The controller for the Data Table Component Demo pages
/// </summary>
[Authorize]
[ApiController]
[Route("api/Demo/[controller]/[action]")]
public class DataTableDemoController : ControllerBaseExt, IDataTableDemoController
{
	/// <summary>
	/// The component render service
	/// </summary>
	private ComponentRenderService _componentRenderService;

	/// <summary>
	/// The original hard coded JSON data from Datatable demo, a bit modified.
	/// </summary>
	private string _peopleJson = @"
    [
        {
          ""id"": ""1"",
          ""name"": ""Tiger Nixon"",
          ""position"": ""System Architect"",
          ""salary"": ""$320,800"",
          ""start_date"": ""2011/04/25"",
          ""office"": ""Edinburgh"",
          ""extn"": ""5421""
        },
        {
          ""id"": ""2"",
          ""name"": ""Garrett Winters"",
          ""position"": ""Accountant"",
          ""salary"": ""$170,750"",
          ""start_date"": ""2011/07/25"",
          ""office"": ""Tokyo"",
          ""extn"": ""8422""
        },
        {
          ""id"": ""3"",
          ""name"": ""Ashton Cox"",
          ""position"": ""Junior Technical Author"",
          ""salary"": ""$86,000"",
          ""start_date"": ""2009/01/12"",
          ""office"": ""San Francisco"",
          ""extn"": ""1562""
        },
        {
          ""id"": ""4"",
          ""name"": ""Cedric Kelly"",
          ""position"": ""Senior Javascript Developer"",
          ""salary"": ""$433,060"",
          ""start_date"": ""2012/03/29"",
          ""office"": ""Edinburgh"",
          ""extn"": ""6224""
        },
        {
          ""id"": ""5"",
          ""name"": ""Airi Satou"",
          ""position"": ""Accountant"",
          ""salary"": ""$162,700"",
          ""start_date"": ""2008/11/28"",
          ""office"": ""Tokyo"",
          ""extn"": ""5407""
        },
        {
          ""id"": ""6"",
          ""name"": ""Brielle Williamson"",
          ""position"": ""Integration Specialist"",
          ""salary"": ""$372,000"",
          ""start_date"": ""2012/12/02"",
          ""office"": ""New York"",
          ""extn"": ""4804""
        },
        {
          ""id"": ""7"",
          ""name"": ""Herrod Chandler"",
          ""position"": ""Sales Assistant"",
          ""salary"": ""$137,500"",
          ""start_date"": ""2012/08/06"",
          ""office"": ""San Francisco"",
          ""extn"": ""9608""
        },
        {
          ""id"": ""8"",
          ""name"": ""Rhona Davidson"",
          ""position"": ""Integration Specialist"",
          ""salary"": ""$327,900"",
          ""start_date"": ""2010/10/14"",
          ""office"": ""Tokyo"",
          ""extn"": ""6200""
        },
        {
          ""id"": ""9"",
          ""name"": ""Colleen Hurst"",
          ""position"": ""Javascript Developer"",
          ""salary"": ""$205,500"",
          ""start_date"": ""2009/09/15"",
          ""office"": ""San Francisco"",
          ""extn"": ""2360""
        },
        {
          ""id"": ""10"",
          ""name"": ""Sonya Frost"",
          ""position"": ""Software Engineer"",
          ""salary"": ""$103,600"",
          ""start_date"": ""2008/12/13"",
          ""office"": ""Edinburgh"",
          ""extn"": ""1667""
        },
        {
          ""id"": ""11"",
          ""name"": ""Jena Gaines"",
          ""position"": ""Office Manager"",
          ""salary"": ""$90,560"",
          ""start_date"": ""2008/12/19"",
          ""office"": ""London"",
          ""extn"": ""3814""
        },
        {
          ""id"": ""12"",
          ""name"": ""Quinn Flynn"",
          ""position"": ""Support Lead"",
          ""salary"": ""$342,000"",
          ""start_date"": ""2013/03/03"",
          ""office"": ""Edinburgh"",
          ""extn"": ""9497""
        },
        {
          ""id"": ""13"",
          ""name"": ""Charde Marshall"",
          ""position"": ""Regional Director"",
          ""salary"": ""$470,600"",
          ""start_date"": ""2008/10/16"",
          ""office"": ""San Francisco"",
          ""extn"": ""6741""
        },
        {
          ""id"": ""14"",
          ""name"": ""Haley Kennedy"",
          ""position"": ""Senior Marketing Designer"",
          ""salary"": ""$313,500"",
          ""start_date"": ""2012/12/18"",
          ""office"": ""London"",
          ""extn"": ""3597""
        },
        {
          ""id"": ""15"",
          ""name"": ""Tatyana Fitzpatrick"",
          ""position"": ""Regional Director"",
          ""salary"": ""$385,750"",
          ""start_date"": ""2010/03/17"",
          ""office"": ""London"",
          ""extn"": ""1965""
        },
        {
          ""id"": ""16"",
          ""name"": ""Michael Silva"",
          ""position"": ""Marketing Designer"",
          ""salary"": ""$198,500"",
          ""start_date"": ""2012/11/27"",
          ""office"": ""London"",
          ""extn"": ""1581""
        },
        {
          ""id"": ""17"",
          ""name"": ""Paul Byrd"",
          ""position"": ""Chief Financial Officer (CFO)"",
          ""salary"": ""$725,000"",
          ""start_date"": ""2010/06/09"",
          ""office"": ""New York"",
          ""extn"": ""3059""
        },
        {
          ""id"": ""18"",
          ""name"": ""Gloria Little"",
          ""position"": ""Systems Administrator"",
          ""salary"": ""$237,500"",
          ""start_date"": ""2009/04/10"",
          ""office"": ""New York"",
          ""extn"": ""1721""
        },
        {
          ""id"": ""19"",
          ""name"": ""Bradley Greer"",
          ""position"": ""Software Engineer"",
          ""salary"": ""$132,000"",
          ""start_date"": ""2012/10/13"",
          ""office"": ""London"",
          ""extn"": ""2558""
        },
        {
          ""id"": ""20"",
          ""name"": ""Dai Rios"",
          ""position"": ""Personnel Lead"",
          ""salary"": ""$217,500"",
          ""start_date"": ""2012/09/26"",
          ""office"": ""Edinburgh"",
          ""extn"": ""2290""
        },
        {
          ""id"": ""21"",
          ""name"": ""Jenette Caldwell"",
          ""position"": ""Development Lead"",
          ""salary"": ""$345,000"",
          ""start_date"": ""2011/09/03"",
          ""office"": ""New York"",
          ""extn"": ""1937""
        },
        {
          ""id"": ""22"",
          ""name"": ""Yuri Berry"",
          ""position"": ""Chief Marketing Officer (CMO)"",
          ""salary"": ""$675,000"",
          ""start_date"": ""2009/06/25"",
          ""office"": ""New York"",
          ""extn"": ""6154""
        },
        {
          ""id"": ""23"",
          ""name"": ""Caesar Vance"",
          ""position"": ""Pre-Sales Support"",
          ""salary"": ""$106,450"",
          ""start_date"": ""2011/12/12"",
          ""office"": ""New York"",
          ""extn"": ""8330""
        },
        {
          ""id"": ""24"",
          ""name"": ""Doris Wilder"",
          ""position"": ""Sales Assistant"",
          ""salary"": ""$85,600"",
          ""start_date"": ""2010/09/20"",
          ""office"": ""Sidney"",
          ""extn"": ""3023""
        },
        {
          ""id"": ""25"",
          ""name"": ""Angelica Ramos"",
          ""position"": ""Chief Executive Officer (CEO)"",
          ""salary"": ""$1,200,000"",
          ""start_date"": ""2009/10/09"",
          ""office"": ""London"",
          ""extn"": ""5797""
        },
        {
          ""id"": ""26"",
          ""name"": ""Gavin Joyce"",
          ""position"": ""Developer"",
          ""salary"": ""$92,575"",
          ""start_date"": ""2010/12/22"",
          ""office"": ""Edinburgh"",
          ""extn"": ""8822""
        },
        {
          ""id"": ""27"",
          ""name"": ""Jennifer Chang"",
          ""position"": ""Regional Director"",
          ""salary"": ""$357,650"",
          ""start_date"": ""2010/11/14"",
          ""office"": ""Singapore"",
          ""extn"": ""9239""
        },
        {
          ""id"": ""28"",
          ""name"": ""Brenden Wagner"",
          ""position"": ""Software Engineer"",
          ""salary"": ""$206,850"",
          ""start_date"": ""2011/06/07"",
          ""office"": ""San Francisco"",
          ""extn"": ""1314""
        },
        {
          ""id"": ""29"",
          ""name"": ""Fiona Green"",
          ""position"": ""Chief Operating Officer (COO)"",
          ""salary"": ""$850,000"",
          ""start_date"": ""2010/03/11"",
          ""office"": ""San Francisco"",
          ""extn"": ""2947""
        },
        {
          ""id"": ""30"",
          ""name"": ""Shou Itou"",
          ""position"": ""Regional Marketing"",
          ""salary"": ""$163,000"",
          ""start_date"": ""2011/08/14"",
          ""office"": ""Tokyo"",
          ""extn"": ""8899""
        },
        {
          ""id"": ""31"",
          ""name"": ""Michelle House"",
          ""position"": ""Integration Specialist"",
          ""salary"": ""$95,400"",
          ""start_date"": ""2011/06/02"",
          ""office"": ""Sidney"",
          ""extn"": ""2769""
        },
        {
          ""id"": ""32"",
          ""name"": ""Suki Burks"",
          ""position"": ""Developer"",
          ""salary"": ""$114,500"",
          ""start_date"": ""2009/10/22"",
          ""office"": ""London"",
          ""extn"": ""6832""
        },
        {
          ""id"": ""33"",
          ""name"": ""Prescott Bartlett"",
          ""position"": ""Technical Author"",
          ""salary"": ""$145,000"",
          ""start_date"": ""2011/05/07"",
          ""office"": ""London"",
          ""extn"": ""3606""
        },
        {
          ""id"": ""34"",
          ""name"": ""Gavin Cortez"",
          ""position"": ""Team Leader"",
          ""salary"": ""$235,500"",
          ""start_date"": ""2008/10/26"",
          ""office"": ""San Francisco"",
          ""extn"": ""2860""
        },
        {
          ""id"": ""35"",
          ""name"": ""Martena Mccray"",
          ""position"": ""Post-Sales support"",
          ""salary"": ""$324,050"",
          ""start_date"": ""2011/03/09"",
          ""office"": ""Edinburgh"",
          ""extn"": ""8240""
        },
        {
          ""id"": ""36"",
          ""name"": ""Unity Butler"",
          ""position"": ""Marketing Designer"",
          ""salary"": ""$85,675"",
          ""start_date"": ""2009/12/09"",
          ""office"": ""San Francisco"",
          ""extn"": ""5384""
        },
        {
          ""id"": ""37"",
          ""name"": ""Howard Hatfield"",
          ""position"": ""Office Manager"",
          ""salary"": ""$164,500"",
          ""start_date"": ""2008/12/16"",
          ""office"": ""San Francisco"",
          ""extn"": ""7031""
        },
        {
          ""id"": ""38"",
          ""name"": ""Hope Fuentes"",
          ""position"": ""Secretary"",
          ""salary"": ""$109,850"",
          ""start_date"": ""2010/02/12"",
          ""office"": ""San Francisco"",
          ""extn"": ""6318""
        },
        {
          ""id"": ""39"",
          ""name"": ""Vivian Harrell"",
          ""position"": ""Financial Controller"",
          ""salary"": ""$452,500"",
          ""start_date"": ""2009/02/14"",
          ""office"": ""San Francisco"",
          ""extn"": ""9422""
        },
        {
          ""id"": ""40"",
          ""name"": ""Timothy Mooney"",
          ""position"": ""Office Manager"",
          ""salary"": ""$136,200"",
          ""start_date"": ""2008/12/11"",
          ""office"": ""London"",
          ""extn"": ""7580""
        },
        {
          ""id"": ""41"",
          ""name"": ""Jackson Bradshaw"",
          ""position"": ""Director"",
          ""salary"": ""$645,750"",
          ""start_date"": ""2008/09/26"",
          ""office"": ""New York"",
          ""extn"": ""1042""
        },
        {
          ""id"": ""42"",
          ""name"": ""Olivia Liang"",
          ""position"": ""Support Engineer"",
          ""salary"": ""$234,500"",
          ""start_date"": ""2011/02/03"",
          ""office"": ""Singapore"",
          ""extn"": ""2120""
        },
        {
          ""id"": ""43"",
          ""name"": ""Bruno Nash"",
          ""position"": ""Software Engineer"",
          ""salary"": ""$163,500"",
          ""start_date"": ""2011/05/03"",
          ""office"": ""London"",
          ""extn"": ""6222""
        },
        {
          ""id"": ""44"",
          ""name"": ""Sakura Yamamoto"",
          ""position"": ""Support Engineer"",
          ""salary"": ""$139,575"",
          ""start_date"": ""2009/08/19"",
          ""office"": ""Tokyo"",
          ""extn"": ""9383""
        },
        {
          ""id"": ""45"",
          ""name"": ""Thor Walton"",
          ""position"": ""Developer"",
          ""salary"": ""$98,540"",
          ""start_date"": ""2013/08/11"",
          ""office"": ""New York"",
          ""extn"": ""8327""
        },
        {
          ""id"": ""46"",
          ""name"": ""Finn Camacho"",
          ""position"": ""Support Engineer"",
          ""salary"": ""$87,500"",
          ""start_date"": ""2009/07/07"",
          ""office"": ""San Francisco"",
          ""extn"": ""2927""
        },
        {
          ""id"": ""47"",
          ""name"": ""Serge Baldwin"",
          ""position"": ""Data Coordinator"",
          ""salary"": ""$138,575"",
          ""start_date"": ""2012/04/09"",
          ""office"": ""Singapore"",
          ""extn"": ""8352""
        },
        {
          ""id"": ""48"",
          ""name"": ""Zenaida Frank"",
          ""position"": ""Software Engineer"",
          ""salary"": ""$125,250"",
          ""start_date"": ""2010/01/04"",
          ""office"": ""New York"",
          ""extn"": ""7439""
        },
        {
          ""id"": ""49"",
          ""name"": ""Zorita Serrano"",
          ""position"": ""Software Engineer"",
          ""salary"": ""$115,000"",
          ""start_date"": ""2012/06/01"",
          ""office"": ""San Francisco"",
          ""extn"": ""4389""
        },
        {
          ""id"": ""50"",
          ""name"": ""Jennifer Acosta"",
          ""position"": ""Junior Javascript Developer"",
          ""salary"": ""$75,650"",
          ""start_date"": ""2013/02/01"",
          ""office"": ""Edinburgh"",
          ""extn"": ""3431""
        },
        {
          ""id"": ""51"",
          ""name"": ""Cara Stevens"",
          ""position"": ""Sales Assistant"",
          ""salary"": ""$145,600"",
          ""start_date"": ""2011/12/06"",
          ""office"": ""New York"",
          ""extn"": ""3990""
        },
        {
          ""id"": ""52"",
          ""name"": ""Hermione Butler"",
          ""position"": ""Regional Director"",
          ""salary"": ""$356,250"",
          ""start_date"": ""2011/03/21"",
          ""office"": ""London"",
          ""extn"": ""1016""
        },
        {
          ""id"": ""53"",
          ""name"": ""Lael Greer"",
          ""position"": ""Systems Administrator"",
          ""salary"": ""$103,500"",
          ""start_date"": ""2009/02/27"",
          ""office"": ""London"",
          ""extn"": ""6733""
        },
        {
          ""id"": ""54"",
          ""name"": ""Jonas Alexander"",
          ""position"": ""Developer"",
          ""salary"": ""$86,500"",
          ""start_date"": ""2010/07/14"",
          ""office"": ""San Francisco"",
          ""extn"": ""8196""
        },
        {
          ""id"": ""55"",
          ""name"": ""Shad Decker"",
          ""position"": ""Regional Director"",
          ""salary"": ""$183,000"",
          ""start_date"": ""2008/11/13"",
          ""office"": ""Edinburgh"",
          ""extn"": ""6373""
        },
        {
          ""id"": ""56"",
          ""name"": ""Michael Bruce"",
          ""position"": ""Javascript Developer"",
          ""salary"": ""$183,000"",
          ""start_date"": ""2011/06/27"",
          ""office"": ""Singapore"",
          ""extn"": ""5384""
        },
        {
          ""id"": ""57"",
          ""name"": ""Donna Snider"",
          ""position"": ""Customer Support"",
          ""salary"": ""$112,000"",
          ""start_date"": ""2011/01/25"",
          ""office"": ""New York"",
          ""extn"": ""4226""
        }
      ]
    ";

	/// <summary>
	/// Initializes a new instance of the <see cref="DataTableDemoController" /> class.
	/// </summary>
	public DataTableDemoController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, ComponentRenderService componentRenderService) : base(proxies, authorizedUser)
	{
		// Only the render service is kept here; the proxy provider and authorized user go to the
		// base constructor, which is where the Proxies property used by the icon actions comes
		// from.
		_componentRenderService = componentRenderService;
	}

	/// <summary>
	/// Gets all people.
	/// </summary>
	[HttpPost]
	public async Task<PeopleData> GetPeopleAll(int? personType)
	{
		// Builds the full expanded list first and filters it afterwards, so every request pays for
		// parsing the JSON and making every copy, even when the filter keeps only a few rows.
		var people = GetPeople();
		// ToArray runs the lazy Where from ApplyByTypeFilter once, here, so the filter is not
		// evaluated again when the array is read. When no filter applies, this step copies the
		// array returned by GetPeople.
		people = ApplyByTypeFilter(personType, people).ToArray();
		// Task.FromResult wraps a value that is already computed, so the await completes at once
		// and no asynchronous work happens. The extra ToArray makes another copy of the array that
		// was just built.
		PeopleData data = await Task.FromResult(new PeopleData() { Data = people.ToArray() });
		return data;
	}

	/// <summary>
	/// Gets the people.
	/// </summary>
	private Person[] GetPeople()
	{
		// Newtonsoft maps the JSON property names onto Person properties. Every value in the JSON
		// is a string, including id and salary, so ids arrive as the text "1" to "57". That is why
		// GetPerson compares Ids as strings.
		Person[] people = JsonConvert.DeserializeObject<Person[]>(_peopleJson);
		// Makes 21 projections of the parsed list, with Clone offsets from 0 to 2000 in steps of
		// 100, and chains them with nested Union calls. Union yields the outer sequence first and
		// then any inner elements not yet seen. The order is therefore the offset 0 copies, then
		// offset 100, and so on to 2000, each in JSON order. Union drops elements that Person's
		// default equality treats as equal, so the count is at most 21 × 57 = 1197 and depends on
		// how Person defines equality. Nothing runs until the final ToArray.
		people = people.Select(p => p.Clone(0)).Union
		(
			people.Select(p => p.Clone(100)).Union
			(
				people.Select(p => p.Clone(200)).Union
				(
					people.Select(p => p.Clone(300)).Union
					(
						people.Select(p => p.Clone(400)).Union
						(
							people.Select(p => p.Clone(500)).Union
							(
								people.Select(p => p.Clone(600)).Union
								(
									people.Select(p => p.Clone(700)).Union
									(
										people.Select(p => p.Clone(800)).Union
										(
											people.Select(p => p.Clone(900)).Union
											(
												people.Select(p => p.Clone(1000)).Union
												(
													people.Select(p => p.Clone(1100)).Union
													(
													people.Select(p => p.Clone(1200)).Union
													(
														people.Select(p => p.Clone(1300)).Union
														(
														people.Select(p => p.Clone(1400)).Union
														(
															people.Select(p => p.Clone(1500)).Union
															(
															people.Select(p => p.Clone(1600)).Union
															(
																people.Select(p => p.Clone(1700)).Union
																(
																people.Select(p => p.Clone(1800)).Union
																(
																	people.Select(p => p.Clone(1900)).Union
																	(
																	people.Select(p => p.Clone(2000))
																	)
																)
																)
															)
															)
														)
														)
													)
													)
												)
											)
										)
									)
								)
							)
						)
					)
				)
			)
		).ToArray();
		// A new array is built on each call, so callers can reorder or change it without touching
		// data seen by other requests.
		return people;
	}

	/// <summary>
	/// Gets the person.
	/// </summary>
	/// <param name="id">The identifier.</param>
	/// <returns></returns>
	[HttpPost]
	public async Task<Person> GetPerson(string id)
	{
		// Every lookup waits a fixed five seconds before searching. No cancellation token is
		// passed, so the wait completes even if the client disconnects.
		await Task.Delay(5000);
		// Rebuilds the whole expanded list for a single lookup and compares Ids with exact,
		// case-sensitive string equality. FirstOrDefault returns the first match in Union order,
		// so a lower offset copy is found before a higher one. It returns null when no Id matches.
		var result = await Task.FromResult(GetPeople().FirstOrDefault(p => p.Id == id));
		return result;
	}

	/// <summary>
	/// Applies the filter of people according to the person type.
	/// </summary>
	/// <param name="personType">Type of the person.</param>
	/// <param name="people">The people.</param>
	/// <returns></returns>
	private static IEnumerable<Person> ApplyByTypeFilter(int? personType, IEnumerable<Person> people)
	{
		// A nullable comparison: a null personType, or any value other than 1, is false and falls
		// through to the unfiltered return.
		if (personType == 1 /*Staff for the demo*/)
		{
			// string.Equals does an exact ordinal match, so "Regional Director" does not match
			// "Director". Among the 57 base records this keeps id 41 (Director), ids 7, 24 and 51
			// (Sales Assistant) and ids 2 and 5 (Accountant), which is six per copy. AsQueryable
			// only wraps the lazy sequence; the caller's ToArray runs it.
			return people.Where(p => p.Position.Equals("Director") 
				|| p.Position.Equals("Sales Assistant") || p.Position.Equals("Accountant")).AsQueryable();
		}
		// Returns the same sequence object unchanged, so for any type other than 1 the caller
		// receives every row that GetPeople produced.
		return people;
	}

    /// <summary>
    /// Gets the person data for the apple icon column.
    /// </summary>
    [HttpPost]
	public async Task<PersonResult> GetAppleIcon(Person person)
	{
        // int.Parse uses the current culture. It throws FormatException for a non-numeric Id,
        // ArgumentNullException for a null Id and OverflowException for a value outside the int
        // range, all before the proxy is called. The parsed number is passed as both arguments.
        int id = int.Parse(person.Id);
        // The result of the proxy call is discarded. The action only waits for the call to finish,
        // and any exception the call raises reaches the client in place of the returned record.
        await Proxies.MicrosoftOnline.GetInfoForTestPurposeAsync(id, id);

        // Copies only Id, Position, Name, Office and Salary from the posted person, taken as
        // posted rather than looked up in the demo list. Any other values the client sent are not
        // returned.
        return new PersonResult() { Id = person.Id, Position = person.Position, Name = person.Name, Office = person.Office, Salary = person.Salary };
    }

    /// <summary>
    /// Gets the person data for the empty icon column.
    /// </summary>
    [HttpPost]
    public async Task<PersonResult> GetEmptyIcon(Person person)
    {
        // Same steps as GetAppleIcon: a non-numeric or null Id throws here, before the proxy call.
        int id = int.Parse(person.Id);
        // Awaited only for completion. The returned data is not used, so the response does not
        // depend on it.
        await Proxies.MicrosoftOnline.GetInfoForTestPurposeAsync(id, id);

        // The same five fields are echoed back. The three icon actions differ only in their action
        // name, and therefore their route.
        return new PersonResult() { Id = person.Id, Position = person.Position, Name = person.Name, Office = person.Office, Salary = person.Salary };
    }

    /// <summary>
    /// Gets the person data for the smile icon column.
    /// </summary>
    [HttpPost]
    public async Task<PersonResult> GetSmileIcon(Person person)
    {
        // Same parsing rules as the other icon actions. The Id must be an integer string within
        // the int range.
        int id = int.Parse(person.Id);
        // The parsed Id is passed as both arguments, as in the other two icon actions.
        await Proxies.MicrosoftOnline.GetInfoForTestPurposeAsync(id, id);

        // Returns the posted values unchanged, so the client gets back what it sent, limited to
        // these five fields.
        return new PersonResult() { Id = person.Id, Position = person.Position, Name = person.Name, Office = person.Office, Salary = person.Salary };
    }
}
