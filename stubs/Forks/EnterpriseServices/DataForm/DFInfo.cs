// Stand-in for the Forks data-form descriptions of classes and fields (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DataForm {
    public interface IDFLiveInfo { }

    public interface IDFValidatorContext {
        string FieldPrompt { get; }
    }

    public interface IDataFormSettings { }
}
