/*
 * Holds one detection's server name, cycles, general updates and registry variables.
 * ApplyVariables passes the registry variables to the updates first and then to the cycles, so
 * both draw on the same values.
 */
namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    public class ActiveCheckDetection
    {
        /// <summary>
        /// The three collections are created here and have only getters, so callers fill them in
        /// place rather than replacing them.
        /// </summary>
        private ActiveCheckCycleCollection cycles = new ActiveCheckCycleCollection();
        private UpdateCollection updates = new UpdateCollection();
        private RegistryVariables regVars = new RegistryVariables();

        private string serverName;

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        public ActiveCheckCycleCollection ActiveCheckCycleCollection
        {
            get { return cycles; }
        }

        public RegistryVariables RegistryVariables
        {
            get { return regVars; }
        }

        public UpdateCollection GeneralUpdates
        {
            get { return updates; }
        }

        internal void ApplyVariables()
        {
            updates.ApplyVariables(regVars);
            cycles.ApplyVariables(regVars);
        }

    }
}
