global using System.Collections.Generic;
global using System.Linq;

global using Microsoft.AspNetCore.Authorization;
global using Microsoft.AspNetCore.Components;
global using Microsoft.AspNetCore.Components.Forms;
global using Microsoft.AspNetCore.Components.Authorization;
global using Microsoft.Extensions.Localization;
global using Microsoft.Extensions.Logging;

global using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
global using TalleRex.Core.WebDavPortal.Validators;
