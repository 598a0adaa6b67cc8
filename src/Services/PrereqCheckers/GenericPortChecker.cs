/*
 * Template for port checks in which subclasses give RequiredPorts and IsPortOpen. GetStatus probes
 * every port and collects all that fail before choosing a status.
 */
using dordaNix.i18n;
using System.Collections.Generic;

namespace dordaNix.Services.PrereqCheckers
{
    abstract class GenericPortChecker : PrerequisiteSubChecker
    {
        public abstract bool IsPortOpen(int port);

        /// <summary>
        /// Empty by default, so a subclass that does not override it always succeeds.
        /// </summary>
        public virtual int[] RequiredPorts => new int[] { };

        public override CheckStatus GetStatus()
        {
            List<int> portsNotOpen = new List<int>();

            foreach (var port in RequiredPorts)
            {
                if (!IsPortOpen(port))
                {
                    portsNotOpen.Add(port);
                }
            }

            if (portsNotOpen.Count > 0)
            {
                // Severity is picked by title text: the two PDC titles give a warning and every
                // other title gives an error, so changing those strings changes severity.
                if (GetTitle() == English.CHECK_PDC_TCP || GetTitle() == English.CHECK_PDC_UDP)
                {
                    // For example, a failing port 464 yields "The following ports are not open:
                    // 464".
                    return new CheckStatusWarning
                    {
                        actual = $"The following ports are not open: {string.Join(", ", portsNotOpen)}"
                    };
                }
                 return new CheckStatusError
                {
                    actual = $"The following ports are not open: {string.Join(", ", portsNotOpen)}"
                };
            }
            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return English.THE_SPECIFIED_PORTS_ARE_OPEN;
        }
    }
}
