// Handlers of the asynchronous calls of BiometricSoapClient, one per operation as the web reference declares them.

public delegate void Payload01Handler(object sender, ValidateCompletedEventArgs e);
public delegate void Payload08Handler(object sender, IdentifyCompletedEventArgs e);
public delegate void Payload12Handler(object sender, Payload12 e);
public delegate void Payload13Handler(object sender, Payload13 e);
public delegate void Payload14Handler(object sender, VerifyCompletedEventArgs7 e);
public delegate void Payload15Handler(object sender, EnrollOperationCompletedEventArgs e);
public delegate void Payload16Handler(object sender, EnrollCompletedEventArgs4 e);
public delegate void Payload19Handler(object sender, Payload19 e);
public delegate void Payload23Handler(object sender, EnrollCompletedEventArgs2 e);
public delegate void Payload25Handler(object sender, IdentifyUserBySignatureDynamicToDynamicV1CompletedEventArgs e);
public delegate void Payload26Handler(object sender, VerifyCompletedEventArgs6 e);
public delegate void Payload29Handler(object sender, VerifySignedCompletedEventArgs2 e);
public delegate void Payload30Handler(object sender, EnrollCompletedEventArgs e);
public delegate void Payload32Handler(object sender, VerifyCompletedEventArgs3 e);
public delegate void Payload33Handler(object sender, VerifyResultCompletedEventArgs e);
public delegate void Payload34Handler(object sender, VerifyResultCompletedEventArgs2 e);
public delegate void Payload35Handler(object sender, IdentifyCompletedEventArgs2 e);
public delegate void Payload37Handler(object sender, VerifyCompletedEventArgs2 e);
public delegate void Payload41Handler(object sender, VerifyCompletedEventArgs8 e);
public delegate void Payload43Handler(object sender, VerifyResultCompletedEventArgs3 e);
public delegate void Payload46Handler(object sender, VerifySignedCompletedEventArgs e);
public delegate void Payload49Handler(object sender, VerifyCompletedEventArgs5 e);
public delegate void Payload51Handler(object sender, VerifyCompletedEventArgs4 e);
public delegate void Payload53Handler(object sender, VerifyCompletedEventArgs e);
public delegate void Payload54Handler(object sender, Payload54 e);
public delegate void Payload55Handler(object sender, EnrollCompletedEventArgs3 e);
