/*
 * Gathers a master configuration, a telegram organizer, the RIO configuration list and a rebuild
 * flag, then passes them unchanged to a new MasterBuilder when CreateMasterConfig is called. The
 * properties must be set before that call, since the builder receives only what is stored here.
 */
using System.Collections.Generic;

namespace ElveRo.PG5.SRIOBuilder
{
    internal class MasterConfigurator
    {
        private MasterConfiguration _masterCfg;
        private TelegramOrganizer _telegramOrganizer;
        private bool _bRebuildAll;
        private List<RIOConfiguration> _rioCfgs;

        /// <summary>
        /// The master configuration starts non-null, but the RIO list starts null and must be
        /// assigned before generation does anything.
        /// </summary>
        public MasterConfigurator()
        {
            _masterCfg = new MasterConfiguration();
        }

        public MasterConfiguration MasterConfiguration
        {
            get { return _masterCfg; }
            set { _masterCfg = value; }
        }

        public TelegramOrganizer TelegramOrganizer
        {
            get { return _telegramOrganizer; }
            set { _telegramOrganizer = value; }
        }

        public List<RIOConfiguration> RIOConfigurations
        {
            get { return _rioCfgs; }
            set { _rioCfgs = value; }
        }

        public bool RebuildAll
        {
            set { _bRebuildAll = value; }
        }
        
        /// <summary>
        /// Returns without building when either the master configuration or the RIO list is null;
        /// otherwise a fresh MasterBuilder is made on each call.
        /// </summary>
        public void CreateMasterConfig()
        {
            if(_masterCfg == null)
            {
                return;
            }
            if(_rioCfgs == null)
            {
                return;
            }
            MasterBuilder masterBuilder = new MasterBuilder();
            masterBuilder.MasterConfiguration = _masterCfg;
            masterBuilder.TelegramOrganizer = _telegramOrganizer;
            masterBuilder.RIOConfigurations = _rioCfgs;
            masterBuilder.RebuildAll = _bRebuildAll;
            masterBuilder.Generates();
        }
    }
}
