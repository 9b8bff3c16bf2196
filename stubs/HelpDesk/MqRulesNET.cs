// Stand-in for the help-desk product's MqRulesNET client library (mail templates), which no
// package registry serves. Only the members that Back end calls; the templates are the
// project's, kept in memory, and each change is logged.
using System.Collections.Generic;
using MqCenCore;
using MqUtilsNET;

namespace MqRulesNET
{
    public class MailTemplate
    {
        public string Name { get; set; }
        public string Body { get; set; }
        public string Logo { get; set; }
    }

    public class MqMailTemplateCollection : List<MailTemplate>
    {
        private VNProject _project;

        public void Initialize(MqCensusSessionCore session, VNProject project)
        {
            _project = project;
        }

        /// <summary>
        /// Loads the project's templates; false when it has none.
        /// </summary>
        public bool Load()
        {
            Clear();
            AddRange(_project.MailTemplates);
            return Count > 0;
        }

        /// <summary>
        /// Replaces the text in every template, matching letter case exactly.
        /// </summary>
        public void ReplaceText(string textToReplace, string textToUse)
        {
            foreach (var template in this)
            {
                template.Body = template.Body.Replace(textToReplace, textToUse);
            }
            MqEventLog.LogInformation("Mail templates: replaced [" + textToReplace + "] with [" + textToUse + "]");
        }

        public void SetLogo(string logo)
        {
            foreach (var template in this)
            {
                template.Logo = logo;
            }
            MqEventLog.LogInformation("Mail templates: logo set to " + logo);
        }
    }
}
